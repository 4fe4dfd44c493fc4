using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerRun;

namespace Game.Tests
{
    // B8, B10, B11, E9: losing a race against the clock, the completed puzzle from the in-game menu, restarting the level,
    // and the Quick Play choices, played from a fresh data folder. The drops were found by playing.
    public class LevelJobTests
    {
        /// <summary>
        /// The jar is filled and the first tutorial closed, as in LevelTests, before the drops that
        /// follow.
        /// </summary>
        internal static readonly string[] ToLevel = Commands(LevelTests.ToLevel, new[] { "click BeginDropButton", "wait 22", "click CloseTutorialButton", "wait 1" });

        private static string[] QuickPlay(string mode, string difficulty)
        {
            // The Quick Play path from the main menu: mode, then difficulty, then play; the jar is
            // filled but no tutorial is closed.
            return new[] { "wait 6", "click " + mode, "click " + difficulty, "click PlayQuickButton", "wait 4", "click BeginDropButton", "wait 22" };
        }

        [Fact]
        public void RaceTheClockHidesBombAndFireAndWhenTimeRunsOutDropsNoLongerScoreAndRestartReloads()
        {
            // the first drop starts the clock (an easy race lasts at most 240 s); after it, 0.1 0.9 0.2 match on the third
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(QuickPlay("RaceButton", "EasyButton"), new[]
            {
                "screen", "click PlayField 0.5 0.5", "wait 1", "wait 241", "screen",
                "click PlayField 0.1 0.5", "wait 1", "click PlayField 0.9 0.5", "wait 1", "click PlayField 0.2 0.5", "wait 1.5", "screen",
                "click RestartButton", "wait 4", "screen"
            }));
            // The screens are taken before the clock runs out, after it has, after the three
            // drops, and after Restart.
            List<string> screens = Screens(output);

            Assert.StartsWith("scene simplebowl", screens[0]);
            Assert.Contains("[WildcardButton]", screens[0]);
            Assert.DoesNotContain("[BombButton]", screens[0]);
            Assert.DoesNotContain("[FireButton]", screens[0]);
            Assert.Contains("\"Times Up!\"", screens[1]);
            Assert.Contains("\"You lost!\"", screens[1]);
            Assert.DoesNotContain("\"Times Up!\"", screens[0]);
            // Once time is up, a drop that matches three leaves the score where it was.
            Assert.Equal(Number(screens[1], "ScoreText"), Number(screens[2], "ScoreText"));
            // Restart loads the level again: a new jar, score 0, the objectives before the drop
            Assert.Equal(2, output.Split("scene: simplebowl").Length - 1);
            Assert.Equal(0, Number(screens[3], "ScoreText"));
            Assert.Contains("[BeginDropButton]", screens[3]);
            Assert.DoesNotContain("\"Times Up!\"", screens[3]);
        }

        [Fact]
        public void CompletedPuzzleOpensFromTheGameMenuAndClosesIntoTheLevelAndRestartAsksBeforeReloading()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, new[]
            {
                "click GameMenuButton", "wait 1", "screen", "click PuzzleButton", "wait 1.5", "screen", "click ClosePuzzleButton", "wait 1", "screen",
                // a multi-coloured marble dropped there matches whatever lies below
                "click WildcardButton", "wait 0.5", "click PlayField 0.3 0.5", "wait 1.5", "screen",
                "click RestartButton", "wait 1", "screen", "click CancelButton", "wait 1.5", "screen",
                "click RestartButton", "wait 1", "click ConfirmRestartButton", "wait 4", "screen"
            }));
            List<string> screens = Screens(output);

            // B10: the game menu offers the puzzle; it opens over the level and Done closes it, the level going on
            Assert.Contains("\"Show completed puzzles\"", screens[0]);
            Assert.Contains("[PuzzleButton]", screens[0]);
            Assert.Contains("[ClosePuzzleButton]", screens[1]);
            Assert.DoesNotContain("[PuzzleButton]", screens[1]);
            Assert.StartsWith("scene simplebowl", screens[2]);
            Assert.DoesNotContain("[ClosePuzzleButton]", screens[2]);
            Assert.Contains("[RestartButton]", screens[2]);
            // At least 300, the points a match of three gives.
            Assert.True(Number(screens[3], "ScoreText") >= Number(screens[2], "ScoreText") + 300, "a drop after closing the puzzle scores");

            // B11: Restart asks first; No keeps the level and its score, Yes loads it anew
            int score = Number(screens[3], "ScoreText");
            Assert.Contains("Are you sure you want to restart?", screens[4]);
            Assert.Contains("[ConfirmRestartButton]", screens[4]);
            Assert.Contains("[CancelButton]", screens[4]);
            Assert.DoesNotContain("Are you sure you want to restart?", screens[5]);
            // Cancel leaves the score as it was before Restart was pressed.
            Assert.Equal(score, Number(screens[5], "ScoreText"));
            Assert.Equal(2, output.Split("scene: simplebowl").Length - 1);
            Assert.Equal(0, Number(screens[6], "ScoreText"));
            Assert.Contains("\"Objectives\"", screens[6]);
            Assert.Contains("[BeginDropButton]", screens[6]);
        }

        // In this process, as the player runs it: the kinds of marble in the full jar are counted through the renderer.
        private static string PlayQuick(string difficulty, out int kinds)
        {
            // Played in this process so that BallRenderer.Instance can be read after the commands;
            // the output is discarded.
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            foreach (string command in QuickPlay("EliminationButton", difficulty))
                host.Execute(command);
            // Only types below Puzzle count, so puzzle marbles are never taken as a kind.
            kinds = BallRenderer.Instance.GetAllActiveBalls().Select(b => b.BallType).Where(t => t < BallRenderer.BallType.Puzzle).Distinct().Count();
            return host.Screen();
        }

        [Fact]
        public void QuickPlayEliminationShowsBombAndFireAndDifficultFillsTheJarWithMoreKindsOfMarble()
        {
            int easyKinds, hardKinds;
            // Each call uses a fresh data folder, so the easy and the hard run share nothing.
            string easy = PlayQuick("EasyButton", out easyKinds);
            string hard = PlayQuick("HardButton", out hardKinds);

            Assert.StartsWith("scene simplebowl", easy);
            Assert.Contains("[BombButton]", easy);
            Assert.Contains("[FireButton]", easy);
            Assert.StartsWith("scene simplebowl", hard);
            Assert.True(easyKinds >= 3, "the easy jar holds " + easyKinds + " kinds");
            Assert.True(hardKinds > easyKinds, "hard " + hardKinds + " kinds, easy " + easyKinds);
        }
    }
}
