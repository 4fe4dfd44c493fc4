using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PlayerRun;

namespace Game.Tests
{
    // A5-A8 and A11: the options, redeem and exit buttons of the main menu, the map's menu and Escape, the loading screen.
    public class MenuTests
    {
        // Whether the screen shows an object of that name with that text.
        private static bool Shows(string screen, string name, string text)
        {
            return screen.Split('\n').Any(l => l.StartsWith(name + " ") && l.TrimEnd('\r').EndsWith("\"" + text + "\""));
        }

        // The text the redeem code entry shows, without its blinking cursor.
        private static string Code(string screen)
        {
            string line = screen.Split('\n').First(l => l.StartsWith("[CodeEntry] "));
            return line.Contains('"') ? line.Substring(line.IndexOf('"')).Trim('"', '|', '\r') : "";
        }

        [Fact]
        public void OptionsDialogOpensFromTheMainMenuAndClosesWithEscapeAndItsButton()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 7", "click PlayOptions", "wait 1", "screen", "key Escape", "wait 1", "screen",
                "click PlayOptions", "wait 1", "screen", "click CloseButton", "wait 1", "screen");
            List<string> screens = Screens(output);

            Assert.True(Shows(screens[0], "Title", "Options"));
            Assert.Contains("[CloseButton]", screens[0]);
            Assert.False(Shows(screens[1], "Title", "Options"));
            Assert.DoesNotContain("[CloseButton]", screens[1]);
            Assert.True(Shows(screens[2], "Title", "Options"));
            Assert.False(Shows(screens[3], "Title", "Options"));
            Assert.DoesNotContain("[CloseButton]", screens[3]);
            Assert.Contains("[PlayOptions]", screens[3]);
        }

        [Fact]
        public void TheOptionsDialogKeepsClicksOffTheMainMenuBehindIt()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 8", "click PlayOptions", "wait 1", "click ExitButton", "wait 1", "screen",
                "click CloseButton", "wait 1", "click ExitButton", "wait 1", "screen");

            // Exit lies under the dialog: the first click does not reach it, the one after the dialog closed ends the player
            string menu = output.Substring(output.IndexOf("scene mainmenu"));
            Assert.Contains("\"Options\"", menu);
            Assert.Contains("[CloseButton]", menu);
            Assert.Equal(1, output.Split("scene mainmenu").Length - 1);
        }

        [Fact]
        public void EscapeOnTheMapOpensTheMenuWhoseResumeClosesItAndMainMenuLeadsToTheMainMenu()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 7", "click PlayButton", "wait 3", "click PlayButtonStoryPage", "wait 4",
                "key Escape", "wait 1", "screen", "click ResumeButton", "wait 1", "screen", "click MenuButton", "wait 1", "click MainMenuButton", "wait 4", "screen");
            List<string> screens = Screens(output);

            Assert.StartsWith("scene map 1", screens[0]);
            Assert.True(Shows(screens[0], "Title", "Menu"));
            foreach (string button in new[] { "[ResumeButton]", "[MainMenuButton]", "[QuitButton]" })
                Assert.Contains(button, screens[0]);
            Assert.True(Shows(screens[0], "Label", "Resume"));
            Assert.True(Shows(screens[0], "Label", "Main Menu"));
            Assert.True(Shows(screens[0], "Label", "Exit Game"));
            Assert.StartsWith("scene map 1", screens[1]);
            Assert.DoesNotContain("[ResumeButton]", screens[1]);
            Assert.StartsWith("scene mainmenu", screens[2]);
            Assert.Contains("[PlayButton]", screens[2]);
        }

        [Fact]
        public void ExitButtonEndsThePlayer()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 7", "click ExitButton", "wait 1", "screen");

            // the run ended at the click: the screen typed after it was never shown
            Assert.Contains("scene: mainmenu", output);
            Assert.DoesNotContain("scene mainmenu", output);
        }

        [Fact]
        public void RedeemCodeEntryShowsUpperCaseInGroupsOfFourRefusesAmbiguousCharactersAndBackspaces()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 7", "click RedeemButton", "wait 1", "screen", "click CodeEntry",
                "key A", "key B", "key O", "key Alpha0", "key I", "key Alpha1", "key C", "key D", "key Alpha7", "key Alpha2", "wait 0.1", "screen",
                "key Backspace", "wait 0.1", "screen");
            List<string> screens = Screens(output);

            Assert.True(Shows(screens[0], "Title", "Redeem Code"));
            Assert.Contains("[CodeEntry]", screens[0]);
            Assert.Equal("", Code(screens[0]));
            Assert.Equal("ABCD-72", Code(screens[1]));
            Assert.Equal("ABCD-7", Code(screens[2]));
        }

        [Fact]
        public void PlayOnAFreshSaveShowsTheLoadingTipBeforeTheStoryPage()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 7", "click PlayButton", "wait 0.5", "screen", "wait 3", "screen");
            List<string> screens = Screens(output);

            Assert.StartsWith("scene mainmenu", screens[0]);
            Assert.True(Shows(screens[0], "LoadingText", "Wandering into town"));
            Assert.StartsWith("scene newgame", screens[1]);
            Assert.Contains("[PlayButtonStoryPage]", screens[1]);
        }
    }
}
