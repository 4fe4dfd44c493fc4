using System.Collections.Generic;
using System.Linq;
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
            // released over them: fire, then bomb, 250 each
            Assert.Equal(250, PlayerRun.Number(screens[3], "CoinText"));
            Assert.Equal(0, PlayerRun.Number(screens[4], "CoinText"));
            // with 0 coins both buttons are off and pressing them starts nothing
            Assert.DoesNotContain("[BombButton]", screens[5]);
            Assert.DoesNotContain("[FireButton]", screens[5]);
            Assert.DoesNotContain("\"Select locked marble to unlock\"", screens[5]);
            Assert.DoesNotContain("\"Select frozen marble to melt\"", screens[5]);
            Assert.Equal(0, PlayerRun.Number(screens[5], "CoinText"));
        }
    }
}
