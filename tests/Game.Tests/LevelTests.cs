using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerRun;

// The level (simplebowl) played as a player does, from a fresh data folder: main menu, story page, map, first stone.
// A run is the same every time, so the aim of each drop (U across the jar) is fixed; the drops were found by playing.
public class LevelTests
{
    /// <summary>
    /// Main menu, story page, the first Koi stone selected, then Play on the map; the waits let
    /// each scene load.
    /// </summary>
    internal static readonly string[] ToLevel =
    {
        "wait 6", "click PlayButton", "wait 3", "click PlayButtonStoryPage", "wait 4",
        "click Stone_Koi_1", "wait 1", "click PlayButtonMap", "wait 6"
    };

    // The dragons fill the jar and place the puzzle marbles; then the first tutorial is closed.
    private static readonly string[] Fill = { "click BeginDropButton", "wait 22", "screen", "click CloseTutorialButton", "wait 1", "screen" };

    // Level 1 won: "t" closes a tutorial, "sU" swaps the marbles before dropping at U.
    internal const string Win = "t 0.0769 0.2212 0.6635 s0.5 0.1058 0.2019 0.2019 0.2019 s0.9231 s0.125 0.7692 s0.3269 0.6346 " +
        "s0.7308 0.7308 s0.8269 0.0769 0.6731 s0.5096 0.9231 0.9231 s0.5865 0.8173 0.375 s0.5673 0.3942 0.5673 s0.75 0.5673 " +
        "s0.4712 s0.2308 0.9519 0.9519 0.8077 0.9038 s0.5481 s0.4423 s0.6731 0.5385 s0.7115 t s0.4519 t 0.4135 t 0.4712 " +
        "s0.5673 0.4231 s0.6442 0.4135 0.5769 0.6731 0.4519 0.4519 0.3462";

    // Koi 2 won in the run after that win
    private const string WinKoi2 = "s0.7615 s0.0923 s0.7692 0.1308 s0.1308 s0.9885 s0.1269 0.75 0.75 s0.8423 s0.5038 s0.2692 0.6846 " +
        "s0.5115 0.3923 s0.5692 s0.8846 s0.5154 0.0154 s0.1115 s0.3654 s0.2 0.0077 0.6577 0.0923 s0.2577 0.9846 s0.4154 s0.7154 " +
        "s0.2769 s0.1115 0.9192 s0.4962 0.5923 s0.8077 s0.5846 s0.3808 0.2423 0.2423 0.2423 s0.3346 s0.3346 0.5192 s0.3192 0.5 0.5 " +
        "s0.5 0.2385 s0.1462 0.2462 0.1538 0.5423 0.4385 0.4385 0.3462 0.5385";

    [Fact]
    public void ObjectivesDialogIsDismissedWithItsButton()
    {
        // One screen on arriving in the level, one after its button is pressed.
        string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, new[] { "screen", "click BeginDropButton", "wait 1", "screen" }));
        List<string> screens = Screens(output);

        Assert.StartsWith("scene simplebowl", screens[0]);
        Assert.Contains("\"Objectives\"", screens[0]);
        Assert.Contains("\"Clear the jar until 3 puzzle pieces connect\"", screens[0]);
        Assert.Contains("[BeginDropButton]", screens[0]);
        Assert.DoesNotContain("\"Objectives\"", screens[1]);
        Assert.DoesNotContain("[BeginDropButton]", screens[1]);
    }

    [Fact]
    public void TheDragonsFillTheJarAndADroppedMarbleMatchesThree()
    {
        // At U 0.0769 the dropped marble matches three, worth 300 points.
        string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, Fill, new[] { "click PlayField 0.0769 0.5", "wait 1.5", "screen" }));
        List<string> screens = Screens(output);

        // the first tutorial pops up once the jar is full, and its button closes it
        Assert.Contains("Use the mouse to position the marble over the bowl", screens[0]);
        Assert.DoesNotContain("Use the mouse to position the marble over the bowl", screens[1]);
        int before = Number(screens[1], "ScoreText");
        // The score is already above zero before the drop, so only its increase is compared.
        Assert.True(before > 0, "marbles landing in the jar already matched");
        Assert.Equal(before + 300, Number(screens[2], "ScoreText"));
        Assert.Contains("Points", screens[2]);
        Assert.Contains("\"300\"", screens[2]);
    }

    // A dozen touching marbles of one kind, as the jar's tracker of that kind searches them from the one that landed.
    [Fact]
    public void TwelveTouchingMarblesAreFoundAsOneMatch()
    {
        Game.Tests.DataTests.FreshEngine();
        BallTracker tracker = new BallTracker();
        for (int i = 0; i < 12; i++)
        {
            BallDescriptor ball = new GameObject("Ball " + i).AddComponent<BallDescriptor>();
            // The marbles stand 2 apart along x, from 0 to 22, each touching the next.
            ball.transform.position = new Vector3(2 * i, 0, 0);
            tracker.TrackBall(ball);
        }
        // The search starts from the first marble tracked and reaches the other eleven along the
        // chain.
        tracker.StartSearchID = 0;
        Assert.Equal(12, tracker.DoSearch(null));
    }

    // C5: a matched redrop marble sends both dragons down again for a new drop.
    [Fact]
    public void ANewDropFromTheDragonsAddsMarblesToTheJar()
    {
        PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
        host.Boot();
        foreach (string command in Commands(ToLevel, Fill))
            host.Execute(command);
        int marbles = BallRenderer.Instance.GetNumActiveBalls();

        foreach (BallEmitter emitter in Object.FindObjectsOfType<BallEmitter>())
            emitter.BeginNewDrop(emitter.GetNumBalls / 2);
        host.Execute("wait 6");
        // Six seconds later the jar must hold more than 20 marbles above what it held when full.
        Assert.True(BallRenderer.Instance.GetNumActiveBalls() > marbles + 20, marbles + " -> " + BallRenderer.Instance.GetNumActiveBalls());
    }

    // The arrow keys move the marble over the jar while the pointer is off the play field, no farther than the jar's sides.
    [Fact]
    public void ArrowKeysMoveTheMarbleOverTheJarNoFartherThanItsSides()
    {
        PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
        host.Boot();
        // U 1.3 lies past the play field's right edge, so the pointer is off the field and the
        // arrow keys steer the marble.
        foreach (string command in Commands(ToLevel, Fill, new[] { "point PlayField 1.3 0.5" }))
            host.Execute(command);
        // Sixty presses are enough to reach the right side; exact equality shows x stops at
        // playAreaWidth and goes no farther.
        for (int i = 0; i < 60; i++)
            host.Execute("key RightArrow");
        Assert.Equal(DropController.Instance.playAreaWidth, DropController.Instance.x);
        // Twice as many presses cross the whole jar to the left side, where x stops at
        // -playAreaWidth.
        for (int i = 0; i < 120; i++)
            host.Execute("key LeftArrow");
        Assert.Equal(-DropController.Instance.playAreaWidth, DropController.Instance.x);
    }

    [Fact]
    public void LevelIsWonAndTheNextRunKeepsCoinsProgressAndObjectives()
    {
        string dir = PlayerRun.NewDataFolder();
        // The three Continue presses pass the scoresheet, the objectives and the unlocked jar.
        string output = PlayerRun.Run(dir, Commands(ToLevel, new[] { "click BeginDropButton", "wait 22" }, Drops(Win), new[]
        {
            "wait 6", "screen", "click ContinueButton", "wait 1", "click ContinueButton", "wait 1", "click ContinueButton", "wait 4", "screen"
        }));
        List<string> screens = Screens(output);

        // the scoresheet: score, bonuses and the coins earned
        string sheet = screens[0];
        Assert.Contains("\"Level Completed\"", sheet);
        Assert.Contains("\"Coins Earned\"", sheet);
        Assert.Contains("[ContinueButton]", sheet);
        Assert.True(Number(sheet, "CoinText") > 500, "the coins were added");
        // Continue leads through the objectives and the unlocked jar back to the map
        string map = screens[1];
        Assert.StartsWith("scene map 1", map);
        int coins = Number(map, "Coins");
        int score = Number(map, "Score1");
        // The map shows the score from the scoresheet.
        Assert.Equal(Number(sheet, "ScoreText"), score);

        // The second run uses the same data folder, so it starts from what the first saved.
        output = PlayerRun.Run(dir, Commands(new[] { "wait 6", "screen", "click PlayButton", "wait 4", "screen", "click Stone_Koi_2", "wait 1", "click PlayButtonMap", "wait 6", "screen",
            "click BeginDropButton", "wait 22" }, Drops(WinKoi2), new[] { "wait 6", "screen", "click ContinueButton", "wait 1", "screen", "click ContinueButton", "wait 4", "screen" }));
        screens = Screens(output);
        Assert.StartsWith("scene mainmenu", screens[0]);
        Assert.Contains("\"Continue Journey\"", screens[0]);
        Assert.StartsWith("scene map 1", screens[1]);
        // These coins are read before Koi 2 is played, so they are the first run's total carried
        // over.
        Assert.Equal(coins, Number(screens[1], "Coins"));
        Assert.Equal(score, Number(screens[1], "Stone_Koi_1_Score"));
        // the objective met in level 1 was traded for the next one
        Assert.StartsWith("scene simplebowl", screens[2]);
        Assert.Contains("\"Objectives\"", screens[2]);
        Assert.DoesNotContain("\"Clear the jar until 3 puzzle pieces connect\"", screens[2]);
        Assert.Contains("\"Use a multi-colored marble to match with two others\"", screens[2]);
        // E7: Koi 2 won unlocks a marble set, shown on the scoresheet beside the jar; Continue goes on to the map
        Assert.Contains("\"Level Completed\"", screens[3]);
        Assert.Contains("\"Marbles Unlocked!\"", screens[4]);
        Assert.Contains("[ContinueButton]", screens[4]);
        Assert.StartsWith("scene map 1", screens[5]);
    }

    // H2: with ResetMap switched on in assets/GameOptions.txt the run starts from an empty map
    [Fact]
    public void ResetMapInTheGameOptionsEmptiesTheMapOfAWonLevel()
    {
        string dir = PlayerRun.NewDataFolder();
        PlayerRun.Run(dir, Commands(ToLevel, new[] { "click BeginDropButton", "wait 22" }, Drops(Win), new[] { "wait 6", "click ContinueButton", "wait 1", "click ContinueButton", "wait 1", "click ContinueButton", "wait 4" }));
        // The options go in a second folder; RunIn takes the options from it and the saved data
        // from the first.
        string options = PlayerRun.NewDataFolder();
        Directory.CreateDirectory(Path.Combine(options, "assets"));
        File.WriteAllText(Path.Combine(options, "assets", "GameOptions.txt"), "bool ResetMap = true\n");

        List<string> screens = Screens(PlayerRun.RunIn(options, dir, "wait 6", "screen", "click PlayButton", "wait 4", "click PlayButtonStoryPage", "wait 4", "screen"));
        Assert.Contains("\"Begin Journey\"", screens[0]);
        Assert.StartsWith("scene map 1", screens[1]);
        // A score of "----" marks the level as not won.
        Assert.Contains("Score1 (988,584) \"----\"", screens[1]);

        // and the next run, without the switch, keeps the empty map
        screens = Screens(PlayerRun.Run(dir, "wait 6", "screen"));
        Assert.Contains("\"Begin Journey\"", screens[0]);
    }

    [Fact]
    public void ChargedPowerWheelZapsMarblesAndEmptiesAndAnEmptyOneDoesNothing()
    {
        PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
        host.Boot();
        foreach (string command in Commands(ToLevel, Fill))
            host.Execute(command);
        // drops across the jar until matches of four charge the wheel (a tutorial that shows is closed)
        for (int drop = 0; drop < 60 && !LevelState.Instance.IsPowerWheelCharged; drop++)
        {
            host.Execute("click CloseTutorialButton");
            // U cycles 0.1, 0.3, 0.5, 0.7, 0.9; the invariant culture keeps a decimal point
            // whatever the machine's locale.
            host.Execute("click PlayField " + (0.1f + 0.2f * (drop % 5)).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0.5");
            host.Execute("wait 1");
        }
        // The last drop and its matches settle before the wheel is read.
        host.Execute("wait 4");
        Assert.True(LevelState.Instance.IsPowerWheelCharged);
        int marbles = BallRenderer.Instance.GetNumActiveBalls();
        int used = Statistics.Instance.GetIntStat("PowerUsed", 0);

        host.Execute("click PowerWheelButton");
        // The charges are spent at the press, before the zap has run.
        Assert.Equal(0, LevelState.Instance.PowerWheelCharges);
        host.Execute("wait 1.5");
        Assert.True(BallRenderer.Instance.GetNumActiveBalls() < marbles, "zapped marbles left the jar: " + marbles + " -> " + BallRenderer.Instance.GetNumActiveBalls());
        Assert.Equal(used + 1, Statistics.Instance.GetIntStat("PowerUsed", 0));

        // once the jar has settled, a press on the wheel that is not charged does nothing
        host.Execute("wait 4");
        Assert.False(LevelState.Instance.IsPowerWheelCharged);
        marbles = BallRenderer.Instance.GetNumActiveBalls();
        host.Execute("click PowerWheelButton");
        host.Execute("wait 1.5");
        Assert.Equal(marbles, BallRenderer.Instance.GetNumActiveBalls());
        Assert.Equal(used + 1, Statistics.Instance.GetIntStat("PowerUsed", 0));
    }

    [Fact]
    public void PressesInTheGameMenuAndTheDialogsItOpensDropNoMarble()
    {
        PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
        host.Boot();
        string[] menu =
        {
            "click GameMenuButton", "wait 1", "click ResumeButton", "wait 2",
            "click GameMenuButton", "wait 1", "click PuzzleButton", "wait 2", "click ClosePuzzleButton", "wait 2"
        };
        foreach (string command in Commands(ToLevel, Fill, menu))
            host.Execute(command);
        // None of the presses on the menu or its dialogs counted as a drop.
        Assert.Equal(0, LevelState.Instance.DropCount);

        // a drop after the menu and the dialogs are closed still counts; then Restart's No drops nothing either
        foreach (string command in new[] { "click CloseTutorialButton", "click PlayField 0.0769 0.5", "wait 2", "click GameMenuButton", "wait 1", "click RestartButton", "wait 2", "click CancelButton", "wait 2" })
            host.Execute(command);
        Assert.Equal(1, LevelState.Instance.DropCount);
    }

    [Fact]
    public void SparklesOfAMatchFadeAwayWhileTheGameMenuPausesTheGame()
    {
        PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
        host.Boot();
        foreach (string command in Commands(ToLevel, Fill, new[] { "click PlayField 0.0769 0.5", "wait 1.2" }))
            host.Execute(command);
        Assert.True(EffectRenderer.Instance.activeParticles.Count > 0, "the match of three sparkles");

        foreach (string command in new[] { "click GameMenuButton", "wait 1.5" })
            host.Execute(command);
        // After the menu's 1.5 s no sparkle is left running.
        Assert.Equal(0, EffectRenderer.Instance.activeParticles.Count);
        // The stored particles must not hold NaN in alpha or position.
        Assert.DoesNotContain(EffectRenderer.Instance.particleMem, p => float.IsNaN(p.alpha) || float.IsNaN(p.position.x));
    }

    [Fact]
    public void SwapButtonDropsTheNextMarbleFirst()
    {
        // At U 0.2308 the marble from the chute matches three and the one over the jar does not.
        string[] drop = { "click PlayField 0.2308 0.5", "wait 1.5", "screen" };
        List<string> swapped = Screens(PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, Fill, new[] { "click SwapButton" }, drop)));
        List<string> kept = Screens(PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, Fill, drop)));

        // there the marble waiting in the chute matches three, the one over the jar does not
        Assert.Equal(Number(swapped[1], "ScoreText") + 300, Number(swapped[2], "ScoreText"));
        Assert.Equal(Number(kept[1], "ScoreText"), Number(kept[2], "ScoreText"));
    }

    [Fact]
    public void WildcardButtonGivesAMultiColoredMarble()
    {
        string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Commands(ToLevel, Fill,
            new[] { "click WildcardButton", "wait 0.5", "click PlayField 0.4808 0.5", "wait 1.5", "screen" }));
        List<string> screens = Screens(output);

        // it is bought for its price, matches the marbles it lands on, and meets the objective to use one
        Assert.True(Number(screens[2], "ScoreText") >= Number(screens[1], "ScoreText") + 300);
        // The multi-coloured marble costs 100 coins.
        Assert.Equal(Number(screens[1], "CoinText") - 100, Number(screens[2], "CoinText"));
        Assert.Contains("\"Use a multi-colored marble to match with two others\"", screens[2]);
    }
}
