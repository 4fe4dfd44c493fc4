using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C1, C2: the cherry bomb and the fire ball, bought for coins as they are used in the level (a new user has 500).
    public class PowerUpTests
    {
        // Presses the power-up's button, then presses and releases the pointer over the play field at U,V.
        private static string[] Use(string button, string u, string v)
        {
            return new[] { "click " + button, "point PlayField " + u + " " + v, "down", "up", "wait 1", "screen" };
        }

        [Fact]
        public void BombAndFireCost250CoinsOverTheMarblesNothingAwayFromThemAndDoNothingWithTooFewCoins()
        {
            // the jar's marbles lie below the middle of the play field; its top is empty
            List<string> commands = LevelJobTests.ToLevel.ToList();
            commands.AddRange(new[] { "screen", "click BombButton", "wait 0.1", "screen", "point PlayField 0.5 0.95", "down", "up", "wait 1", "screen" });
            // pressed over the marbles, released off the play field, then moved back over them without a press
            commands.AddRange(new[] { "click FireButton", "point PlayField 0.3 0.2", "down", "point PlayField 1.2 0.2", "up", "point PlayField 0.3 0.2", "wait 1", "screen" });
            commands.AddRange(Use("FireButton", "0.3", "0.2"));
            commands.AddRange(Use("BombButton", "0.8", "0.2"));
            commands.AddRange(new[] { "click BombButton", "wait 0.1", "click FireButton", "wait 0.1", "screen" });
            List<string> screens = PlayerRun.Screens(PlayerRun.Run(PlayerRun.NewDataFolder(), commands.ToArray()));

            Assert.Equal(500, PlayerRun.Number(screens[0], "CoinText"));
            Assert.Contains("[BombButton]", screens[0]);
            Assert.Contains("[FireButton]", screens[0]);
            // the bomb waits for a marble
            Assert.Contains("\"Select locked marble to unlock\"", screens[1]);
            // released above the marbles: cancelled, free
            Assert.DoesNotContain("\"Select locked marble to unlock\"", screens[2]);
            Assert.Equal(500, PlayerRun.Number(screens[2], "CoinText"));
            // released off the field: nothing is used, not even as the pointer comes back over a marble
            Assert.Contains("\"Select frozen marble to melt\"", screens[3]);
            Assert.Equal(500, PlayerRun.Number(screens[3], "CoinText"));
            // released over them: fire, then bomb, 250 each
            Assert.Equal(250, PlayerRun.Number(screens[4], "CoinText"));
            Assert.Equal(0, PlayerRun.Number(screens[5], "CoinText"));
            // with 0 coins both buttons are off and pressing them starts nothing
            Assert.DoesNotContain("[BombButton]", screens[6]);
            Assert.DoesNotContain("[FireButton]", screens[6]);
            Assert.DoesNotContain("\"Select locked marble to unlock\"", screens[6]);
            Assert.DoesNotContain("\"Select frozen marble to melt\"", screens[6]);
            Assert.Equal(0, PlayerRun.Number(screens[6], "CoinText"));
        }

        // Peak 1, the first level with frozen marbles, played in this process with the map opened at it.
        [Fact]
        public void FireThawsFrozenMarblesInAChainBeyondItsBlast()
        {
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            host.Execute("wait 8");
            GameDB.Instance.NextLevelIndex = 30;
            foreach (string command in new[] { "click PlayButton", "wait 4", "click PlayButtonStoryPage", "wait 4", "click NextPage", "wait 1",
                "click Stone_Peak_1", "wait 1", "click PlayButtonMap", "wait 6", "click BeginDropButton", "wait 22", "click CloseTutorialButton", "wait 1" })
                host.Execute(command);
            List<BallDescriptor> frozen = BallRenderer.Instance.GetAllActiveBalls().Where(b => b.IsFrozen).ToList();
            Assert.True(frozen.Count > 10);

            // the fire on the marble at the bottom of the jar, (0, -16.7); its blast reaches 8 units
            Vector3 aim = new Vector3(0, -16.7f, 0);
            foreach (string command in new[] { "click CloseTutorialButton", "click FireButton", "point PlayField 0.5 0.0361", "down", "up", "wait 5" })
                host.Execute(command);
            Assert.Equal(250, GameState.Coins);
            Assert.Contains(frozen, b => !b.IsFrozen && (b.transform.position - aim).magnitude > 10);
        }
    }
}
