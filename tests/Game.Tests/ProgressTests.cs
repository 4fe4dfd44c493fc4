using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PlayerRun;

namespace Game.Tests
{
    // E5: a won level played again from the map; its stone and the puzzle's score board keep the best score.
    // F2: an achievement reached by play is announced.
    // Both look at one player run from a fresh data folder: Koi 1 won, won again from the map, then Koi 2 won with a screen
    // after each drop. The drops were found by playing.
    public class ProgressTests : IClassFixture<ProgressTests.Journey>
    {
        public class Journey
        {
            public readonly List<string> Screens = PlayerRun.Screens(PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToKoi1, Drops(LevelTests.Win), ToMap,
                Koi1AgainFromTheMap, Drops(Replay), ToMap, Koi2FromTheMap, Drops(Koi2).SelectMany(c => c == "wait 0.6" ? new[] { c, "screen" } : new[] { c }),
                new[] { "wait 6", "click ContinueButton", "wait 1", "click ContinueButton", "wait 1", "screen" })));
        }

        private readonly List<string> screens;

        public ProgressTests(Journey journey)
        {
            screens = journey.Screens;
        }

        private static readonly string[] ToKoi1 = Commands(LevelTests.ToLevel, new[] { "click BeginDropButton", "wait 22" });

        private static readonly string[] Koi1AgainFromTheMap =
        {
            "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 6", "click BeginDropButton", "wait 22"
        };

        // The scoresheet, then Continue through its panels back to the map.
        private static readonly string[] ToMap =
        {
            "wait 6", "screen", "click ContinueButton", "wait 1", "click ContinueButton", "wait 1", "click ContinueButton", "wait 4", "screen"
        };

        // Koi 1 won again, right after that win.
        private const string Replay = "s0.0962 s0.8654 0.5962 0.1346 s0.5385 0 s0.5962 0.0769 0.7115 0.4423 s0.0769 s0.6731 0.1731 " +
            "0.5962 0.9231 0.75 s0.4038 s0.0577 0.9231 s0.7692 s0.1538 0 s0.5769 s0.6731 0.0769 s0.5769 0.6731 0.5385 " +
            "s0.1731 0.4231 0.5192 s0.7692 0 0.0769 0.5769 0.4808 0.0769 0.3269 0.0962 0.6731 0.5769 0.8077 0.3269 s0.4808 " +
            "s0.2308 0.6538 0.2308 s0.6154 0.3077 0.5 0.0577 s0.3654 0.6731 s0.5769 0.7115 s0.3462 0.75 0.3269 0.5192 " +
            "s0.4038 s0.5962 0.7692 s0.9231 0.5769 0.4231 s0.3269 0.8077 0.6538 0.5577 s0.6923";

        private static readonly string[] Koi2FromTheMap =
        {
            "click Stone_Koi_2", "wait 1", "click PlayButtonMap", "wait 6", "click BeginDropButton", "wait 22"
        };

        // Koi 2, right after that replay: 20 matches of four are reached, then the level is won.
        private const string Koi2 = "s0.9231 0.3077 s1 s0.2308 0.9423 0.8654 t 0.25 s0.8462 0.3077 0.0769 s0.2308 1 0.9231 0.6731 " +
            "0.5769 s0.0385 0.3077 0.2115 s0 0.1923 s0.2692 s1 s0.4231 s0.1731 s1 s0.25 0 s0.9038 s0.4231 s1 0.2692 0.3462 " +
            "0.4808 0.1154 0.6346 0.8654 s0.4808 s0 0.6538 s0.0769 0.6731 0.5962 s0.1346 s0.7115 s0.8846 s0.5769 0.8654 " +
            "0.7885 0.0577 1 0.7885 0.5 0.2308 0.9615 0 s0.7692 s0.2885 s0.8462 1 s0.6731 0.5192 s0.75 s0.2308 0.0769 0.3654 " +
            "0.6731 0.3269 0.5962 s0.9231 s0.6923 s0.0192 s0.6538 s0.0769 s0.3269 s1 s0.4231 s0.1346 0 s0.4231 0.1154 0 " +
            "0.5192 0.3077 s0.2115 0.5 s0.6923 0 0.5385 0.9231 0.2308 s0.75 s0.1731 0.2692 0.8077 0.3846 s0.6538 0.3654 " +
            "s0.6923 0.3077 0.5962";

        // The height on screen (pixels from the bottom, 768 high) of the line that shows this text, or null.
        private static int? Height(string screen, string text)
        {
            string line = screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.EndsWith("\"" + text + "\""));
            return line == null ? null : int.Parse(line.Substring(line.IndexOf(',') + 1, line.IndexOf(')') - line.IndexOf(',') - 1));
        }

        [Fact]
        public void ReplayedLevelPutsItsBetterScoreOnTheMapStone()
        {
            int first = Number(screens[1], "Stone_Koi_1_Score");
            Assert.Equal(Number(screens[0], "ScoreText"), first);
            // the stone is played again and won again, for more points
            string sheet = screens[2];
            Assert.StartsWith("scene simplebowl", sheet);
            Assert.Contains("\"Level Completed\"", sheet);
            int replay = Number(sheet, "ScoreText");
            Assert.True(replay > first, "the replay scored better");
            Assert.StartsWith("scene map 1", screens[3]);
            Assert.Equal(replay, Number(screens[3], "Stone_Koi_1_Score"));
            Assert.Equal(replay, Number(screens[3], "Score1"));
        }

        // F2: Match 4 Master (20 matches of four), the first achievement that play reaches, comes in Koi 2 after the
        // objectives' toasts of the run; its toast slides onto the screen and leaves, and the scoresheet shows its panel.
        [Fact]
        public void AnAchievementReachedAfterObjectivesShowsItsToastOnScreenAndItsScoresheetPanel()
        {
            // an objective's toast, on the replay's scoresheet
            Assert.InRange(Height(screens[2], "Earn 50 coins in a single game") ?? -1, 300, 768);
            // the achievement's toast, in Koi 2: it slides in, is held on the screen, then goes
            List<int?> toast = screens.Skip(4).Select(s => Height(s, "Match 4 Master Awarded")).ToList();
            int shown = toast.FindIndex(h => h != null);
            Assert.True(shown >= 0, "the toast shows");
            Assert.InRange(toast[shown + 1] ?? -1, 300, 768);
            Assert.Contains(null, toast.Skip(shown + 1));
            string sheet = screens[screens.Count - 1];
            Assert.Contains("\"Decorations for your home\"", sheet);
            Assert.Contains("\"You have completed the Match 4 Master achievement. Display this trophy proudly in your home.\"", sheet);
        }
    }
}
