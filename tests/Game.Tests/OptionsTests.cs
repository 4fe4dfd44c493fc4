/*
 * Boots the game in this process through PlayerHost commands and checks that each GameState option
 * setter takes effect: the sound-effects flag gates the button-press clip, the positive and
 * negative sounds play on a bare GameState, game speed becomes the level's gravity, and objectives
 * turned off skip the start dialog.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // G2 and G3: the sound and gameplay option setters that the options widgets would call, on the game booted in this
    // process as the player boots it.
    public class OptionsTests
    {
        /// <summary>
        /// A new data folder gives every boot a new user; output is discarded, and the boot is
        /// given 7 seconds to reach the main menu.
        /// </summary>
        private static PlayerHost BootToMainMenu()
        {
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            Engine.RunSeconds(7);
            Assert.Equal("mainmenu", Application.loadedLevelName);
            return host;
        }

        private static void PlayFirstLevel(PlayerHost host)
        {
            foreach (string command in new[] { "click PlayButton", "wait 3", "click PlayButtonStoryPage", "wait 4", "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 5" })
                host.Execute(command);
            Assert.Equal("simplebowl", Application.loadedLevelName);
        }

        // The effects playing now on the hidden GameAudio object (made on the first effect played).
        private static string[] EffectsPlaying()
        {
            // No GameAudio object means no effect has played yet; otherwise only sources that are
            // playing a clip are reported, by clip name.
            GameObject audio = PlayerHost.Find("GameAudio");
            if (audio == null)
                return new string[0];
            return audio.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name).ToArray();
        }

        [Fact]
        public void ButtonPressPlaysItsEffectOnlyWhenSoundEffectsAreOn()
        {
            PlayerHost host = BootToMainMenu();

            GameState.Instance.SetSoundFXState(false, 1f);
            host.Execute("click PlayOptions");
            Assert.NotNull(PlayerHost.Find("Options(Clone)"));
            Assert.Empty(EffectsPlaying());
            Engine.RunSeconds(1);
            host.Execute("click CloseButton");
            Engine.RunSeconds(1);

            // With effects turned on, the same click is expected to play exactly one clip,
            // ButtonPress.
            GameState.Instance.SetSoundFXState(true, 1f);
            host.Execute("click PlayOptions");
            Assert.Equal(new[] { "ButtonPress" }, EffectsPlaying());
        }

        [Fact]
        public void PositiveAndNegativeSoundsPlayWithEffectsOnBeforeTheirSourcesAreMade()
        {
            DataTests.FreshEngine();
            GameState state = new GameObject("GameState").AddComponent<GameState>();
            // One bare GameObject stands in for all four sounds; the test passes only if none of
            // the four calls throws.
            state.positiveAudio = state.positiveAudio4 = state.positiveAudio5 = state.negativeAudio = new GameObject("Audio");
            Assert.True(state.IsSoundFXEnabled());
            Assert.Null(Record.Exception(() =>
            {
                state.PlayPositiveAudio();
                state.PlayPositiveAudio4();
                state.PlayPositiveAudio5();
                state.PlayNegativeAudio();
            }));
        }

        [Fact]
        public void GameSpeedSetOnTheMenuIsTheGravityOfTheLevel()
        {
            // Physics.gravity is process-wide and the level changes it, so it is restored in
            // finally even when an assertion fails.
            Vector3 gravity = Physics.gravity;
            try
            {
                PlayerHost host = BootToMainMenu();
                GameState.Instance.SetGameSpeed(1f);
                PlayFirstLevel(host);
                // A game speed of 1 is expected to give a vertical gravity of -36, to three
                // decimal places.
                Assert.Equal(-36f, Physics.gravity.y, 3);
            }
            finally
            {
                Physics.gravity = gravity;
            }
        }

        [Fact]
        public void WithObjectivesOffTheLevelStartsWithoutTheObjectivesAndTheDragonsBeginByThemselves()
        {
            PlayerHost host = BootToMainMenu();
            // Set before the level loads; after 3 seconds with no BeginDropButton press, marbles
            // are expected in play.
            GameState.Instance.ShowObjectives = false;
            PlayFirstLevel(host);
            Assert.Null(Object.FindObjectOfType<GameStartDlg>());
            Engine.RunSeconds(3);
            Assert.True(BallRenderer.Instance.GetNumActiveBalls() > 0);
        }
    }
}
