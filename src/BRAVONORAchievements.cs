/*
 * Builds the achievement table as static fields, each registering with AchievementManager as its
 * initializer runs in declaration order, then has the static constructor read the single
 * achievements. VerifyPuzzleStates reads the level list from GameDB's default database once, takes
 * each puzzle's lowest star count from the save and raises the matching tier items, which awards
 * them through their Count setters.
 */
using UnityEngine;

// The game's achievement table. The puzzle achievements follow the puzzle image index (0..11) that LevelState uses.
public static class BRAVONORAchievements
{
	/// <summary>
	/// With a target of 1, setting Count to 1 or more awards it; setting it to 0 only reports
	/// progress.
	/// </summary>
	public static AchievementItemProgressive AllMissions = new AchievementItemProgressive("allmissions", 1);

	/// <summary>
	/// Each keeps its own save count under its name, such as play100Count, and is awarded once that
	/// count reaches the target; the count can keep rising after the award.
	/// </summary>
	public static AchievementItemProgressive Play100Games = new AchievementItemProgressive("play100", 100);
	public static AchievementItemProgressive Play200Games = new AchievementItemProgressive("play200", 200);
	public static AchievementItemProgressive Play500Games = new AchievementItemProgressive("play500", 500);
	public static AchievementItemProgressive Play1000Games = new AchievementItemProgressive("play1000", 1000);
	public static AchievementItemProgressive Play1500Games = new AchievementItemProgressive("play1500", 1500);
	public static AchievementItemProgressive Play2000Games = new AchievementItemProgressive("play2000", 2000);

	/// <summary>
	/// Three items with a target of 1 for each puzzle, named plain, silver and gold, grouped by
	/// tier in puzzleStars below.
	/// </summary>
	public static AchievementItemProgressive KoiPuzzle = new AchievementItemProgressive("koipuzzle", 1);
	public static AchievementItemProgressive KoiPuzzleSilver = new AchievementItemProgressive("koipuzzlesilver", 1);
	public static AchievementItemProgressive KoiPuzzleGold = new AchievementItemProgressive("koipuzzlegold", 1);
	public static AchievementItemProgressive PandaPuzzle = new AchievementItemProgressive("pandapuzzle", 1);
	public static AchievementItemProgressive PandaPuzzleSilver = new AchievementItemProgressive("pandapuzzlesilver", 1);
	public static AchievementItemProgressive PandaPuzzleGold = new AchievementItemProgressive("pandapuzzlegold", 1);
	public static AchievementItemProgressive MonkeyKingPuzzle = new AchievementItemProgressive("monkeykingpuzzle", 1);
	public static AchievementItemProgressive MonkeyKingPuzzleSilver = new AchievementItemProgressive("monkeykingpuzzlesilver", 1);
	public static AchievementItemProgressive MonkeyKingPuzzleGold = new AchievementItemProgressive("monkeykingpuzzlegold", 1);
	public static AchievementItemProgressive BridgePuzzle = new AchievementItemProgressive("bridgepuzzle", 1);
	public static AchievementItemProgressive BridgePuzzleSilver = new AchievementItemProgressive("bridgepuzzlesilver", 1);
	public static AchievementItemProgressive BridgePuzzleGold = new AchievementItemProgressive("bridgepuzzlegold", 1);
	public static AchievementItemProgressive PagodaPuzzle = new AchievementItemProgressive("pagodapuzzle", 1);
	public static AchievementItemProgressive PagodaPuzzleSilver = new AchievementItemProgressive("pagodapuzzlesilver", 1);
	public static AchievementItemProgressive PagodaPuzzleGold = new AchievementItemProgressive("pagodapuzzlegold", 1);
	public static AchievementItemProgressive PeakPuzzle = new AchievementItemProgressive("peakpuzzle", 1);
	public static AchievementItemProgressive PeakPuzzleSilver = new AchievementItemProgressive("peakpuzzlesilver", 1);
	public static AchievementItemProgressive PeakPuzzleGold = new AchievementItemProgressive("peakpuzzlegold", 1);
	public static AchievementItemProgressive MonastaryPuzzle = new AchievementItemProgressive("monastarypuzzle", 1);
	public static AchievementItemProgressive MonastaryPuzzleSilver = new AchievementItemProgressive("monastarypuzzlesilver", 1);
	public static AchievementItemProgressive MonastaryPuzzleGold = new AchievementItemProgressive("monastarypuzzlegold", 1);
	public static AchievementItemProgressive VillagePuzzle = new AchievementItemProgressive("villagepuzzle", 1);
	public static AchievementItemProgressive VillagePuzzleSilver = new AchievementItemProgressive("villagepuzzlesilver", 1);
	public static AchievementItemProgressive VillagePuzzleGold = new AchievementItemProgressive("villagepuzzlegold", 1);
	public static AchievementItemProgressive CastlePuzzle = new AchievementItemProgressive("castlepuzzle", 1);
	public static AchievementItemProgressive CastlePuzzleSilver = new AchievementItemProgressive("castlepuzzlesilver", 1);
	public static AchievementItemProgressive CastlePuzzleGold = new AchievementItemProgressive("castlepuzzlegold", 1);
	public static AchievementItemProgressive Bridge2Puzzle = new AchievementItemProgressive("bridge2puzzle", 1);
	public static AchievementItemProgressive Bridge2PuzzleSilver = new AchievementItemProgressive("bridge2puzzlesilver", 1);
	public static AchievementItemProgressive Bridge2PuzzleGold = new AchievementItemProgressive("bridge2puzzlegold", 1);
	public static AchievementItemProgressive FishingPuzzle = new AchievementItemProgressive("fishingpuzzle", 1);
	public static AchievementItemProgressive FishingPuzzleSilver = new AchievementItemProgressive("fishingpuzzlesilver", 1);
	public static AchievementItemProgressive FishingPuzzleGold = new AchievementItemProgressive("fishingpuzzlegold", 1);
	public static AchievementItemProgressive TemplePuzzle = new AchievementItemProgressive("templepuzzle", 1);
	public static AchievementItemProgressive TemplePuzzleSilver = new AchievementItemProgressive("templepuzzlesilver", 1);
	public static AchievementItemProgressive TemplePuzzleGold = new AchievementItemProgressive("templepuzzlegold", 1);

	// The puzzle achievements by stars (one, two, three), then by puzzle image index
	static AchievementItemProgressive[][] puzzleStars =
	{
		new AchievementItemProgressive[] {
			KoiPuzzle, PandaPuzzle, MonkeyKingPuzzle, BridgePuzzle, PagodaPuzzle, PeakPuzzle,
			MonastaryPuzzle, VillagePuzzle, CastlePuzzle, Bridge2Puzzle, FishingPuzzle, TemplePuzzle },
		new AchievementItemProgressive[] {
			KoiPuzzleSilver, PandaPuzzleSilver, MonkeyKingPuzzleSilver, BridgePuzzleSilver, PagodaPuzzleSilver, PeakPuzzleSilver,
			MonastaryPuzzleSilver, VillagePuzzleSilver, CastlePuzzleSilver, Bridge2PuzzleSilver, FishingPuzzleSilver, TemplePuzzleSilver },
		new AchievementItemProgressive[] {
			KoiPuzzleGold, PandaPuzzleGold, MonkeyKingPuzzleGold, BridgePuzzleGold, PagodaPuzzleGold, PeakPuzzleGold,
			MonastaryPuzzleGold, VillagePuzzleGold, CastlePuzzleGold, Bridge2PuzzleGold, FishingPuzzleGold, TemplePuzzleGold }
	};

	// The level database, read once for its puzzles and levels
	static Database levels = null;

	/// <summary>
	/// C# runs every static field initializer above before this body, so the table and puzzleStars
	/// are already built when the singles are read.
	/// </summary>
	static BRAVONORAchievements()
	{
		// The single achievements join the list when made; make them with the table so that every achievement is counted.
		AchievementItemProgressive[] singles = { Match4.Instance, Match5.Instance, ZenMarbles.Instance, Score5000.Instance,
			PowerUser.Instance, Charger.Instance, FireBalls.Instance, Bombadier.Instance, TimeShifter.Instance };
		// The total counts every achievement registered so far, including any made before this
		// class was loaded.
		Utils.Log("Achievements: " + AchievementManager.Instance.GetNumAchievements() + " (" + singles.Length + " single)");
	}

	// Awards the puzzle achievements that the stars earned in the save call for (a puzzle's stars are the fewest
	// that any of its levels has, as GameDB counts them under <level path>CurrentLevel).
	public static void VerifyPuzzleStates()
	{
		// Needs GameDB.Instance with defaultDB set; the parse happens only on the first call, and
		// the Levels subtree is kept for later calls.
		if (levels == null)
		{
			Database master = new Database();
			DatabaseLoader.LoadDatabase(master, GameDB.Instance.defaultDB.text);
			levels = master.GetSubDB("Levels");
		}

		// Each top-level entry is treated as one puzzle, and its sub-databases as that puzzle's
		// levels.
		for (int i = 0; i < levels.NumSubDB; i++)
		{
			Database puzzle = levels.GetSubDB(i);
			// A missing Puzzle key reads as 0, so such a level counts as the first puzzle; indexes
			// outside 0..11 and entries without sublevels are skipped.
			int index = puzzle.GetIntValue("Puzzle", 0);
			if (index < 0 || index >= puzzleStars[0].Length || puzzle.NumSubDB == 0)
				continue;

			// NumSubDB is above 0 here, so the loop below always replaces int.MaxValue with a real
			// star count.
			int stars = int.MaxValue;
			for (int j = 0; j < puzzle.NumSubDB; j++)
			{
				// Each sublevel's stars are stored in the save under its GameDB key name plus
				// CurrentLevel; an unplayed sublevel reads 0 and holds the whole puzzle at zero
				// stars.
				string key = GameDB.Instance.SubDBKeyName(puzzle.GetSubDB(j)) + "CurrentLevel";
				stars = Mathf.Min(stars, GameDB.Instance.UserDB.GetIntValue(key, 0));
			}

			// Raises tiers 0 up to stars minus one, capped at the three tiers: 2 stars give plain
			// and silver, 0 gives none, and 5 still gives only three.
			for (int s = 0; s < Mathf.Min(stars, puzzleStars.Length); s++)
			{
				// Items that are already awarded are left alone, so their counts are not
				// rewritten.
				if (!puzzleStars[s][index].IsAwarded)
					puzzleStars[s][index].Count = Mathf.Max(puzzleStars[s][index].Count, 1);
			}
		}
	}
}
