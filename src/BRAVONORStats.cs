/*
 * Names the string keys for game statistics and offers two static shortcuts that read integer
 * counters through the shared Statistics instance. Callers can pass these constants to the
 * statistics store instead of literal strings, so changing a string value here changes which stat
 * every such caller reads or writes.
 */
using UnityEngine;

public class BRAVONORStats : Statistics
{
	/// <summary>
	/// These are compile-time constants, so other assemblies that use them keep the old string
	/// until they are rebuilt.
	/// </summary>
	public const string c_StatTimePlayed = "TimePlayed";
	
	public const string c_StatMarblesDropped = "Dropped";
	public const string c_StatMatch3 = "Match3";
	public const string c_StatMatch4 = "Match4";
	public const string c_StatMatch5 = "Match5";
	public const string c_StatMatch6 = "Match6";
	public const string c_StatTotalMatch = "Matches";
	
	public const string c_StatWildUsed = "WildUsed";
	public const string c_StatBombUsed = "BombUsed";
	public const string c_StatLightningUsed = "LightningUsed";
	public const string c_StatFireUsed = "FireUsed";
	public const string c_StatUnlocked = "Unlocked";
	public const string c_StatThawed = "Thawed";
	
	public const string c_StatPowerCharges = "Charges";
	public const string c_StatPowerUsed = "PowerUsed";
	public const string c_StatLigtningDestroy = "LightningBlast";
	public const string c_StatPowerDestroy = "PowerDestroy";
	public const string c_StatBestPowerDestroy = "BestPowerDestroy";
	
	public const string c_StatGamesPlayed = "Games";
	public const string c_StatLevelsPlayed = "Levels";
	
	public const string c_StatCoinsCollected = "CoinsCollected";
	public const string c_StatCoinsSpent = "CoinsSpent";
	public const string c_StatCoinsInOneGame = "MostCoinsInGame";
	public const string c_StatProvisionsUsed = "ProvisionsUsed";
	public const string c_StatMissionsCompleted = "MissionsCompleted";
	public const string c_StatPuzzlesSolved = "PuzzlesSolved";
	public const string c_StatObjectiveComplete = "ObjectiveCompleted";
	public const string c_StatBestBomb = "BestBomb";
	public const string c_StatBestThaw = "BestThaw";
	public const string c_StatBestElectro = "BestElectro";
	public const string c_StatHighestScore = "HighestScore";
	public const string c_StatFastestGame = "FastestGame";
	public const string c_StatMostDropsInGame = "MostDropsOneGame";
	public const string c_StatLeastDropsInGame = "LeastDropsOneGame";
	public const string c_StatMarblesOutOfJar = "DroppedOutOfJar";
	public const string c_StatNumFreestyle = "NumFreestyle";

	/// <summary>
	/// Static, so callers need no BRAVONORStats object; it asks Statistics.Instance for the integer
	/// stat under c_StatGamesPlayed, passing 0 as the second argument.
	/// </summary>
	public static int GamesPlayed
	{
		get
		{
			return Statistics.Instance.GetIntStat(c_StatGamesPlayed, 0);
		}
	}
	
	/// <summary>
	/// Reads the same way as GamesPlayed, but under the c_StatMarblesDropped key.
	/// </summary>
	public static int MarblesDropped
	{
		get
		{
			return Statistics.Instance.GetIntStat(c_StatMarblesDropped, 0);
		}
	}
}
