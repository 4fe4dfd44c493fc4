/*
 * Drives the game with PlayerRun scripts of wait, click and screen commands and checks the printed
 * text, then builds a two-scene setup directly on Engine. The Play test runs twice on one data
 * folder, so the second run starts from whatever the first left there.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A1-A4 and F3: the game starts, shows its main menu, and the Journey begins with the story page.
    public class StartTests
    {
        [Fact]
        public void FreshStartReachesTheMainMenuWithItsButtonsAndStatistics()
        {
            // Two screen dumps, at 3.5 s and at 8 s, so the output covers both the splash and the
            // main menu.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 3.5", "screen", "wait 4.5", "screen");

            Assert.Contains("scene: splash", output);
            Assert.Contains("scene: mainmenu", output);
            Assert.Contains("LoadingText (", output);
            string menu = output.Substring(output.LastIndexOf("scene mainmenu"));
            foreach (string button in new[] { "[PlayButton]", "[PlayOptions]", "[RedeemButton]", "[ExitButton]", "[PlayQuickButton]", "[EasyButton]", "[RaceButton]" })
                Assert.Contains(button, menu);
            Assert.Contains("\"Begin Journey\"", menu);
            Assert.Contains("\"Quick Play\"", menu);
            Assert.Contains("\"Games Played\"", menu);
            // A fresh data folder has no progress, so the count reads 0 of 52.
            Assert.Contains("\"0 of 52\"", menu);
        }

        [Fact]
        public void PlayLeadsThroughTheStoryPageToTheMapAndThenStraightToTheMap()
        {
            string dir = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(dir, "wait 8", "click PlayButton", "wait 4", "screen", "click PlayButtonStoryPage", "wait 4");

            Assert.Contains("scene: newgame", output);
            Assert.Contains("[PlayButtonStoryPage]", output);
            Assert.Contains("In the fall of 1820", output);
            Assert.Contains("scene: map 1", output);
            // The story page must come before map 1, not after it.
            Assert.True(output.IndexOf("scene: newgame") < output.IndexOf("scene: map 1"));

            // Same folder again: this time the story page is expected to be skipped, and Play goes
            // straight to map 1.
            output = PlayerRun.Run(dir, "wait 8", "click PlayButton", "wait 4");
            Assert.DoesNotContain("scene: newgame", output);
            Assert.Contains("scene: map 1", output);
        }

        [Fact]
        public void ReturningToTheSceneOfThePrefabInitializerKeepsOneSetOfPreloadedPrefabs()
        {
            DataTests.FreshEngine();
            GameObject prefab = new GameObject("Preloaded");
            Engine.RegisterResource("rules/Preloaded", prefab);
            // The boot scene's factory builds an Init object whose PrefabInit lists the registered
            // prefab to preload.
            Engine.RegisterScene("boot", () => new GameObject("Init").AddComponent<PrefabInit>().preloadPrefabList = new[] { prefab });
            Engine.RegisterScene("menu", () => new GameObject("Menu"));

            Engine.LoadScene("boot");
            Engine.RunSeconds(0.1f);
            Engine.LoadScene("menu");
            // Loading boot again runs PrefabInit a second time, yet only one object named
            // Preloaded may exist afterwards.
            Engine.LoadScene("boot");
            Engine.RunSeconds(0.1f);
            Assert.Single(Engine.AllGameObjects(), go => go.name == "Preloaded");
        }
    }
}
