using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PlayerRun;

namespace Game.Tests
{
    // E5: a won level played again from the map; its stone and the puzzle's score board keep the best score.
    // One player run from a fresh data folder; the drops were found by playing.
    public class ProgressTests
    {
        private static readonly string[] ToKoi1 =
        {
            "wait 6", "click PlayButton", "wait 3", "click PlayButtonStoryPage", "wait 4",
            "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 6", "click BeginDropButton", "wait 22"
        };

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
        private const string Replay = "s0.1038 s0.3346 0.8538 0.6115 s0.9 s0.0077 s0.3885 s0.6846 0.0077 s0.1038 s0.6846 s0.2 0.3231 " +
            "0.3231 s0.6423 0.25 s0.6346 0.2077 0.0692 s0.2654 0.5192 0.6115 0.5154 s0.6808 0.1538 s0.6038 0.9885 s0.1192 s0.65 " +
            "s0.9115 0.9115 s0.6038 s0.8615 s0.5885 0.8923 0.9885 0.5 0.3231 s0.5923 0.3615 0.3615 s0.7923 s0.6115 0.3231 s0.5 " +
            "0.3115 0.3115 s0.3115 0.3115 0.3115 0.5615 0.6538 0.45 0.45 0.45 0.5462 0.3808 0.5308 0.5308 0.4269 0.5269 0.3538 " +
            "0.3538 0.4731 0.5808 0.4731 0.4731 0.3808 0.5154 0.5154 s0.5154 0.5154 0.4192 0.4192 0.4192 0.5192 0.5192 0.5192 " +
            "0.4231 0.4231 0.4231 0.5192 0.5192 0.5192 0.5192 0.5192 0.5192 0.5192 0.4231 0.4231 s0.3308 0.3308 0.3308 0.4269";

        [Fact]
        public void ReplayedLevelPutsItsBetterScoreOnTheMapStone()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToKoi1, Drops(LevelTests.Win), ToMap, Koi1AgainFromTheMap, Drops(Replay), ToMap));
            List<string> screens = Screens(output);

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
    }
}
