using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // E1, E2 and D4: the journey map, its stones and pages, and playing the selected level.
    public class MapTests
    {
        /// <summary>
        /// Main menu and story page to the map; no stone is selected yet.
        /// </summary>
        private static readonly string[] ToTheMap = { "wait 8", "click PlayButton", "wait 4", "click PlayButtonStoryPage", "wait 4" };

        /// <summary>
        /// The given commands run after the way to the map.
        /// </summary>
        private static string[] Then(params string[] commands)
        {
            string[] all = new string[ToTheMap.Length + commands.Length];
            ToTheMap.CopyTo(all, 0);
            commands.CopyTo(all, ToTheMap.Length);
            return all;
        }

        [Fact]
        public void TheFirstStoneAndPlayStartTheFirstLevelOfKoi()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Then("screen", "click Stone_Koi_1", "click PlayButtonMap", "wait 4"));

            // Only the first map screen and what follows it are searched.
            string map = output.Substring(output.IndexOf("scene map 1"));
            Assert.Contains("[Stone_Koi_1]", map);
            Assert.Contains("[Stone_Bridge_6]", map);
            Assert.Contains("Banner (243,730) \"October 1820\"", map);
            Assert.Contains("Coins (474,730) \"500\"", map);
            Assert.Contains("\"Old Man Irving\"", map);
            Assert.Contains("PuzzleNameText (82,660) \"Acker Farm\"", map);
            Assert.Contains("Step1 (911,584) \"Step 1\"", map);
            // The map scene loads before the level.
            Assert.True(output.IndexOf("scene: map 1") < output.IndexOf("scene: simplebowl"));
        }

        // E6: winning Peachtree 6 frees the Monkey King (GameDB.LevelCompleted), which leaves him pending for the map.
        [Fact]
        public void ACompanionWonInALevelShowsOnceWhenTheMapOpens()
        {
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            host.Execute("wait 8");
            // The companion is set after boot and before the map opens, so the first map is the
            // one that shows it.
            GameDB.Instance.SetCompanion(0, true);
            foreach (string command in new[] { "click PlayButton", "wait 4", "click PlayButtonStoryPage", "wait 4" })
                host.Execute(command);
            Assert.Single(Engine.AllGameObjects(), go => go.name == "MonkeyKing(Clone)");

            // Leaving the map and opening it again: the companion has been shown once and does not
            // come back.
            foreach (string command in new[] { "key Escape", "wait 1", "click MainMenuButton", "wait 4", "click PlayButton", "wait 4" })
                host.Execute(command);
            Assert.Equal("map 1", Application.loadedLevelName);
            Assert.DoesNotContain(Engine.AllGameObjects(), go => go.name.StartsWith("MonkeyKing"));
        }

        // A map that holds fewer stones than the database has levels still opens at the next level (E1)
        [Fact]
        public void AMapWithFewerStonesThanLevelsOpensAtTheNextLevel()
        {
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            // The handler runs on each scene load and cuts the stones to the first 24 only where a
            // MapSelector exists.
            Engine.SceneLoaded += name =>
            {
                MapSelector map = Object.FindObjectOfType<MapSelector>();
                if (map != null)
                    map.stones = map.stones[..24];
            };
            host.Execute("wait 8");
            // Set before the map opens, so the map starts at this index.
            GameDB.Instance.NextLevelIndex = 3;
            foreach (string command in new[] { "click PlayButton", "wait 4", "click PlayButtonStoryPage", "wait 4" })
                host.Execute(command);

            Assert.Equal("map 1", Application.loadedLevelName);
            Assert.Equal(3, MapSelector.Instance.CurrentLevelIndex);
            Assert.True(MapSelector.Instance.stones[3].isNext);

            // a level that the puzzle lacks is not set
            GameDB.Instance.SetPuzzle("Koi");
            // The Koi puzzle has no level at index 6, so SetLevelDB returns false.
            Assert.False(GameDB.Instance.SetLevelDB(6));
        }

        [Fact]
        public void ThePageButtonsMoveBetweenMapPages()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Then("click NextPage", "wait 1", "screen", "click PreviousPage", "wait 1", "screen"));

            // The two map screens are taken after NextPage and after PreviousPage; the second page
            // lies between them.
            int next = output.IndexOf("scene map 1"), back = output.IndexOf("scene map 1", next + 1);
            string page2 = output.Substring(next, back - next), page1 = output.Substring(back);
            Assert.Contains("[Stone_Pagoda_1] (512,384)", page2);
            Assert.Contains("[Stone_Village_6]", page2);
            Assert.Contains("[PreviousPage]", page2);
            Assert.DoesNotContain("[Stone_Koi_1]", page2);
            Assert.Contains("[Stone_Koi_1]", page1);
            Assert.DoesNotContain("[Stone_Pagoda_1]", page1);
            Assert.DoesNotContain("[PreviousPage]", page1);
        }
    }
}
