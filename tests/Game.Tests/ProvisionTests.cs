using System.Collections.Generic;
using System.Linq;
using Xunit;
using static PlayerRun;

namespace Game.Tests
{
    // D4, E2, D5: Old Man Irving's provisions are spent by the first drop of each level; without enough of them the map's
    // Play asks for coffee, bought with coins, and the level then starts.
    public class ProvisionTests
    {
        [Fact]
        public void LevelsStartedAndRestartedSpendTheProvisionsAndCoffeeBoughtWithCoinsLetsTheLevelStart()
        {
            // A new user has 100; the first level needs 10 a game. Ten games begun with a drop and given up spend them all.
            List<string> commands = new List<string>
            {
                "wait 6", "click PlayButton", "wait 3", "click PlayButtonStoryPage", "wait 4",
                "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 5"
            };
            for (int game = 1; game <= 10; game++)
            {
                // the first two games open with a tutorial that holds the drop until it is closed
                commands.AddRange(new[] { "click BeginDropButton", "wait 20", "click CloseTutorialButton", "click PlayField 0.5 0.5", "wait 0.6" });
                // The tenth game is not restarted, so the run ends inside the level after its drop
                // has spent the last provisions.
                if (game < 10)
                    commands.AddRange(new[] { "click RestartButton", "wait 1", "click ConfirmRestartButton", "wait 3" });
            }
            string dir = PlayerRun.NewDataFolder();
            string played = PlayerRun.Run(dir, commands.ToArray());
            // Splitting on the log line gives one more piece than there are loads, so ten means
            // each game, restarts included, loaded the level once.
            Assert.Equal(10, played.Split("scene: simplebowl").Length - 1);

            // Same data folder, so the spent provisions carry over; the story page is not clicked
            // because it only shows the first time.
            string output = PlayerRun.Run(dir, "wait 6", "click PlayButton", "wait 4", "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 2", "screen",
                "click BuyProvisionsButton", "wait 1.5", "screen", "click BuyProvisionsButton", "wait 4", "screen");
            List<string> screens = Screens(output);

            // E2, D4: Play on the map does not start the level; Old Man Irving sleeps and a cup of coffee is offered
            string asleep = screens[0];
            Assert.StartsWith("scene map 1", asleep);
            Assert.Contains("Old Man Irving has fallen asleep.", asleep);
            Assert.Contains("[BuyProvisionsButton]", asleep);
            string offer = asleep.Split('\n').First(l => l.Contains("\"Cup of coffee "));
            // 14 is the length of "Cup of coffee "; the price is the number that follows it, up to
            // the next space. With 3 provisions left, 7 are short and the price is 140.
            int price = int.Parse(offer.Substring(offer.IndexOf("Cup of coffee ") + 14).Split(' ')[0]);
            // 20 coins for each provision short of the 10 needed
            Assert.True(price >= 20 && price <= 200 && price % 20 == 0, offer);
            // A new user's 500 coins are untouched by playing, so the balance after buying is
            // exactly 500 less the price.
            Assert.Equal(500, Number(asleep, "Coins"));
            // D5: the coffee is paid in coins and wakes him; the button then plays the level
            Assert.Contains("Old Man Irving is awake", screens[1]);
            Assert.Contains("\"Play\"", screens[1]);
            Assert.Contains(screens[1].Split('\n'), l => l.StartsWith("Coins ") && l.EndsWith("\"" + (500 - price) + "\""));
            Assert.StartsWith("scene simplebowl", screens[2]);
            Assert.Equal(500 - price, Number(screens[2], "CoinText"));
            Assert.Contains("[BeginDropButton]", screens[2]);
        }
    }
}
