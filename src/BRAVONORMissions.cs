/*
 * Registers the game's missions once with MissionManager and keeps each in a static field so
 * gameplay code can reach it directly. Each mission is built from the user database, a string key,
 * an icon material, a starting count, a target count, a difficulty and, optionally, a prerequisite
 * mission. Start then sets per-mission flags, loads the saved active-mission string from the user
 * database and has the manager build the active list from it. UpdateMissionList and
 * ResetMissionList later recompute that list and write it back under the same key. Three
 * MissionItem subclasses replace the activation check with a test on current game settings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component that owns the mission registry: static mission references shared across scenes, plus
/// inspector-assigned materials used as mission icons.
/// </summary>
public class BRAVONORMissions : MonoBehaviour
{
	// available mission vars
	public static MissionItem ChargePowerWheel = null;
	public static MissionItem ChargePowerWheelFull = null;
	public static MissionItem Match4 = null;
	public static MissionItem UsePowerWheel = null;
	public static MissionItem UsePowerWheelFull = null;
	public static MissionItem DontUsePowerWheel = null;
	public static MissionItem UseFire = null;
	public static MissionItem UseBomb = null;
	public static MissionItem UseWildcard = null;
	public static MissionItem UseLightning = null;
	public static MissionItem BuyProvisions = null;
	public static MissionItem Cascade3 = null;
	public static MissionItem Cascade4 = null;
	public static MissionItem Cascade5 = null;
	public static MissionItem Cascade10 = null;
	public static MissionItem Cascade15 = null;
	public static MissionItem LastDrop = null;
	public static MissionItem PowerTwice = null;
	public static MissionItem RunOutOfTime = null;
	public static MissionItem Lightning5Marbles = null;
	public static MissionItem Bomb5Locks = null;
	public static MissionItem Bomb10Locks = null;
	public static MissionItem Bomb15Locks = null;
	public static MissionItem Bomb20Locks = null;
	public static MissionItem Fire5Frozen = null;
	public static MissionItem Fire10Frozen = null;
	public static MissionItem Fire15Frozen = null;
	public static MissionItem Fire20Frozen = null;
	public static MissionItem Match3Locks5 = null;
	public static MissionItem Match3Locks10 = null;
	public static MissionItem Match3Locks15 = null;
	public static MissionItem Match3Locks20 = null;
	public static MissionItem Match3Frozen5 = null;
	public static MissionItem Match3Frozen10 = null;
	public static MissionItem Match3Frozen15 = null;
	public static MissionItem Match3Frozen20 = null;
	public static MissionItem Laser5Times = null;
	public static MissionItem Laser10Times = null;
	public static MissionItem Laser20Times = null;
	public static MissionItem SuperMatch50 = null;
	public static MissionItem SuperMatch50_5 = null;
	public static MissionItem Score8k = null;
	public static MissionItem Match410 = null;
	public static MissionItem Match420 = null;
	public static MissionItem Match5 = null;
	public static MissionItem Match53 = null;
	public static MissionItem Match56 = null;
	public static MissionItem ConnectPuzzles = null;
	public static MissionItem ConnectPuzzles2 = null;
	public static MissionItem PlayFreestyle = null;
	public static MissionItem Match33Times = null;
	public static MissionItem LeaveAtLeast1InJar = null;
	public static MissionItem LeaveAtLeast5InJar = null;
	public static MissionItem LeaveAtLeast10InJar = null;
	public static MissionItem Drop20MarblesInGame = null;
	public static MissionItem Drop50MarblesInGame = null;
	public static MissionItem Drop100MarblesInGame = null;
	public static MissionItem Drop200Marbles = null;
	public static MissionItem Drop500Marbles = null;
	public static MissionItem Drop1000Marbles = null;
	public static MissionItem Collect50CoinsInGame = null;
	public static MissionItem Collect100CoinsInGame = null;
	public static MissionItem Collect200Coins = null;
	public static MissionItem Collect500Coins = null;
	public static MissionItem Collect1000Coins = null;
	public static MissionItem Play5Games = null;
	public static MissionItem Play10Games = null;
	// Power Wheel
	public Material powerWheelMaterial;
	public Material puzzleMaterial;
	public Material bombMaterial;
	public Material fireMaterial;
	public Material lightningMaterial;
	public Material wildcardMaterial;
	public Material marbleMaterial;
	public Material laserMaterial;
	public Material awardMaterial;
	public Material monkeyKingMaterial;
	public Material pigletMaterial;
	public Material sandyMaterial;
	public Material canoeMaterial;
	public Material horseMaterial;
	public Material provisionsMaterial;
	public Material coinMaterial;
	public Material manyCoinMaterial;
	public Material clockMaterial;

	// mission list stuff
	const string c_MissionList = "MissionList";

	/// <summary>
	/// Unity calls Start once per component instance. The null check on ChargePowerWheel below
	/// makes every instance after the first return early, so missions are added to the manager only
	/// once per run.
	/// </summary>
	void Start()
	{
		// Keeps this object alive across scene loads; it runs before the early-return check, so it
		// applies to every instance that reaches Start.
		DontDestroyOnLoad(gameObject);

		// only init missions once, we persist after each game
		if (ChargePowerWheel != null)
			return;

		// Setup all our missions

		// Beginner Missions:
		ConnectPuzzles = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionconnectpuzzles", puzzleMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		Match4 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch4", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		UseWildcard = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionusewildcard", wildcardMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// Target count 50; this mission is the prerequisite handed to Collect100CoinsInGame a few
		// lines below.
		Collect50CoinsInGame = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCollect50", coinMaterial, 0, 50, MissionItem.DifficultyType.Beginner));
		ChargePowerWheel = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionchargePowerWheel", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		Laser5Times = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionlaser5times", laserMaterial, 0, 5, MissionItem.DifficultyType.Beginner));
		Drop20MarblesInGame = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop20", marbleMaterial, 0, 20, MissionItem.DifficultyType.Beginner));

		ConnectPuzzles2 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionconnectpuzzles2", puzzleMaterial, 0, 2, MissionItem.DifficultyType.Beginner));
		UsePowerWheel = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionusePowerWheel", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// First chained mission: Collect50CoinsInGame, created on an earlier line, is passed as
		// the prerequisite for this 100-coin target.
		Collect100CoinsInGame = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCollect100", manyCoinMaterial, 0, 100, MissionItem.DifficultyType.Beginner, Collect50CoinsInGame));
		LeaveAtLeast1InJar = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionleaveone", marbleMaterial, 0, 1, MissionItem.DifficultyType.Beginner));

		// Novice:
		DontUsePowerWheel = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondontusePowerWheel", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		Cascade3 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCascade3", marbleMaterial, 0, 3, MissionItem.DifficultyType.Beginner));
		// Uses the bomb subclass, so its eligibility comes from the lock probabilities rather than
		// the base check; it has no prerequisite and later serves as UseBomb's prerequisite.
		Match3Locks5 = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionUnlock5", marbleMaterial, 0, 5, MissionItem.DifficultyType.Beginner, null));
		LastDrop = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionlastdrop", marbleMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		Match410 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch410", marbleMaterial, 0, 10, MissionItem.DifficultyType.Beginner));

		// Apprentice:
		ChargePowerWheelFull = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionchargePowerWheelFull", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// Prerequisite Match3Locks5 was created in the Novice block above, which satisfies the
		// creation-order rule.
		UseBomb = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionusebomb", bombMaterial, 0, 1, MissionItem.DifficultyType.Beginner, Match3Locks5));
		SuperMatch50 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionsupermatch50", awardMaterial, 0, 3, MissionItem.DifficultyType.Beginner));
		// Fire subclass: eligible only while the freeze probability is above zero. UseFire and
		// Fire5Frozen both take it as their prerequisite.
		Match3Frozen5 = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionThaw5", marbleMaterial, 0, 5, MissionItem.DifficultyType.Beginner, null));
		Play5Games = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionPlay5", marbleMaterial, 0, 5, MissionItem.DifficultyType.Beginner));
		Collect200Coins = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCollect200", manyCoinMaterial, 0, 200, MissionItem.DifficultyType.Beginner));
		Laser10Times = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionlaser10times", laserMaterial, 0, 10, MissionItem.DifficultyType.Beginner));
		Drop50MarblesInGame = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop50", marbleMaterial, 0, 50, MissionItem.DifficultyType.Beginner));

		// Adept
		UseFire = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionusefire", fireMaterial, 0, 1, MissionItem.DifficultyType.Beginner, Match3Frozen5));
		// Shares the prerequisite Match3Frozen5 with UseFire, so two missions hang off the same
		// earlier mission.
		Fire5Frozen = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionfire5", fireMaterial, 0, 5, MissionItem.DifficultyType.Beginner, Match3Frozen5));
		Match5 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch5", marbleMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// Provisions subclass: eligible only while the player does not have unlimited provisions.
		BuyProvisions = MissionManager.Instance.AddMission(new MissionBuyProvisions(GameDB.Instance.UserDB, "missionBuyProvisions", provisionsMaterial, 0, 1, MissionItem.DifficultyType.Beginner, null));

		//Expert:
		Cascade4 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCascade4", marbleMaterial, 0, 4, MissionItem.DifficultyType.Beginner));
		Collect500Coins = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCollect500", manyCoinMaterial, 0, 500, MissionItem.DifficultyType.Beginner));
		Score8k = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionScore8k", awardMaterial, 0, 5, MissionItem.DifficultyType.Beginner));

		//Master
		UsePowerWheelFull = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionusePowerWheelFull", powerWheelMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// Chains onto SuperMatch50, raising the target from 3 to 5.
		SuperMatch50_5 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionsupermatch505", awardMaterial, 0, 5, MissionItem.DifficultyType.Beginner, SuperMatch50));
		LeaveAtLeast5InJar = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "leavefive", marbleMaterial, 0, 1, MissionItem.DifficultyType.Beginner));

		PowerTwice = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionchargetwice", powerWheelMaterial, 0, 2, MissionItem.DifficultyType.Beginner));
		RunOutOfTime = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionrunoutoftime", clockMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		// Starts the bomb chain, in which each step names the previous one: 5, then Bomb10Locks at
		// 10, Bomb15Locks at 15 and Bomb20Locks at 20.
		Bomb5Locks = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionbomb5", bombMaterial, 0, 5, MissionItem.DifficultyType.Beginner, null));

		// Marksman
		Match420 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch420", marbleMaterial, 0, 20, MissionItem.DifficultyType.Beginner));
		UseLightning = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionuselightning", lightningMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		PlayFreestyle = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionPlayQuickplay", awardMaterial, 0, 1, MissionItem.DifficultyType.Beginner));
		Drop100MarblesInGame = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop100", marbleMaterial, 0, 100, MissionItem.DifficultyType.Beginner));

		//Sharp Shooter
		Match3Locks10 = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionunlock10", marbleMaterial, 0, 10, MissionItem.DifficultyType.Beginner, null));
		// Continues from the single-level Drop100MarblesInGame, and is itself continued by
		// Drop500Marbles and Drop1000Marbles, each naming the previous step.
		Drop200Marbles = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop200", marbleMaterial, 0, 200, MissionItem.DifficultyType.Beginner, Drop100MarblesInGame));
		Bomb10Locks = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionbomb10", bombMaterial, 0, 10, MissionItem.DifficultyType.Beginner, Bomb5Locks));
		Match53 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch53", marbleMaterial, 0, 3, MissionItem.DifficultyType.Beginner));

		//Trick Shooter
		Lightning5Marbles = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionLightning5", lightningMaterial, 0, 5, MissionItem.DifficultyType.Beginner));
		Cascade5 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCascade5", marbleMaterial, 0, 5, MissionItem.DifficultyType.Beginner));
		Bomb15Locks = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionbomb15", bombMaterial, 0, 15, MissionItem.DifficultyType.Beginner, Bomb10Locks));
		Drop500Marbles = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop500", marbleMaterial, 0, 500, MissionItem.DifficultyType.Beginner, Drop200Marbles));

		// Crack Shot
		Laser20Times = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionlaser20times", laserMaterial, 0, 20, MissionItem.DifficultyType.Beginner, Laser10Times));
		Bomb20Locks = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionbomb20", bombMaterial, 0, 20, MissionItem.DifficultyType.Beginner, Bomb15Locks));
		Fire10Frozen = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionfire10", fireMaterial, 0, 10, MissionItem.DifficultyType.Beginner, Fire5Frozen));
		// Cascade10 chains from Cascade5, while Cascade3, Cascade4 and Cascade15 are created
		// without prerequisites.
		Cascade10 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCascade10", marbleMaterial, 0, 10, MissionItem.DifficultyType.Beginner, Cascade5));

		//Accurate
		Match3Frozen10 = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionThaw10", marbleMaterial, 0, 10, MissionItem.DifficultyType.Beginner, null));
		// Target count is 1, like LeaveAtLeast5InJar which it chains from; the difference lies
		// only in the key and prerequisite passed here.
		LeaveAtLeast10InJar = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "leave10", marbleMaterial, 0, 1, MissionItem.DifficultyType.Beginner, LeaveAtLeast5InJar));
		Match3Locks15 = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionUnlock15", marbleMaterial, 0, 15, MissionItem.DifficultyType.Beginner, Match3Locks10));
		Drop1000Marbles = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missiondrop1000", marbleMaterial, 0, 1000, MissionItem.DifficultyType.Beginner, Drop500Marbles));

		// Sharp Shooter
		Play10Games = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionPlay10", marbleMaterial, 0, 10, MissionItem.DifficultyType.Beginner));
		// Thaw chain: Match3Frozen10 (no prerequisite) leads to 15 here, then to 20 at the end of
		// the next block.
		Match3Frozen15 = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionThaw15", marbleMaterial, 0, 15, MissionItem.DifficultyType.Beginner, Match3Frozen10));
		Match56 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionmatch56", powerWheelMaterial, 0, 6, MissionItem.DifficultyType.Beginner));

		// Top Crack Shot
		Fire15Frozen = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionfire15", fireMaterial, 0, 15, MissionItem.DifficultyType.Beginner, Fire10Frozen));
		Cascade15 = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCascade15", marbleMaterial, 0, 15, MissionItem.DifficultyType.Beginner));
		//Fire 15 because we need an easier requirement then Fire 20
		Fire20Frozen = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionfire20", fireMaterial, 0, 20, MissionItem.DifficultyType.Beginner, Fire15Frozen));
		// Completes the thaw chain at a target of 20.
		Match3Frozen20 = MissionManager.Instance.AddMission(new MissionBuyFire(GameDB.Instance.UserDB, "missionThaw20", marbleMaterial, 0, 20, MissionItem.DifficultyType.Beginner, Match3Frozen15));

		//Plumb Shot
		Match3Locks20 = MissionManager.Instance.AddMission(new MissionBuyBomb(GameDB.Instance.UserDB, "missionUnlock20", marbleMaterial, 0, 20, MissionItem.DifficultyType.Beginner, Match3Locks15));
		// Completes the coin chain from Collect500Coins; Collect200Coins sits outside it with no
		// prerequisite.
		Collect1000Coins = MissionManager.Instance.AddMission(new MissionItem(GameDB.Instance.UserDB, "missionCollect1000", manyCoinMaterial, 0, 1000, MissionItem.DifficultyType.Beginner, Collect500Coins));

		// make sure single mission levels don't reset
		ConnectPuzzles.IsOkToReset = false;
		// Eight missions get IsOkToReset false. Match4, UseWildcard, UseBomb, UseFire and
		// BuyProvisions are not in the single-level group below, so the two flags are set
		// independently.
		Match4.IsOkToReset = false;
		UseWildcard.IsOkToReset = false;
		Collect50CoinsInGame.IsOkToReset = false;
		Drop20MarblesInGame.IsOkToReset = false;
		UseBomb.IsOkToReset = false;
		UseFire.IsOkToReset = false;
		BuyProvisions.IsOkToReset = false;

		// single level missions are single level
		ConnectPuzzles.IsSingleLevelMission = true;
		// Fourteen missions are flagged single-level. ConnectPuzzles, Collect50CoinsInGame and
		// Drop20MarblesInGame carry both this flag and IsOkToReset false.
		ConnectPuzzles2.IsSingleLevelMission = true;
		UsePowerWheel.IsSingleLevelMission = true;
		UsePowerWheelFull.IsSingleLevelMission = true;
		ChargePowerWheel.IsSingleLevelMission = true;
		ChargePowerWheelFull.IsSingleLevelMission = true;
		Drop20MarblesInGame.IsSingleLevelMission = true;
		Drop50MarblesInGame.IsSingleLevelMission = true;
		Drop100MarblesInGame.IsSingleLevelMission = true;
		Collect100CoinsInGame.IsSingleLevelMission = true;
		Collect50CoinsInGame.IsSingleLevelMission = true;
		LeaveAtLeast1InJar.IsSingleLevelMission = true;
		LeaveAtLeast5InJar.IsSingleLevelMission = true;
		LeaveAtLeast10InJar.IsSingleLevelMission = true;

		// Restores the saved active state; with no stored value, as on a first launch, the manager
		// gets string.Empty.
		MissionManager.Instance.ActiveMissionState = GameDB.Instance.UserDB.GetStringValue(c_MissionList, string.Empty);
		Utils.Log("Active Mission List is: " + MissionManager.Instance.ActiveMissionState);
		// this does all the work of setting up missions
		MissionManager.Instance.UpdateActiveMissionList(3, true);
		MissionManager.Instance.DumpActiveMissions();
	}

	/// <summary>
	/// Static, so callers need no instance, but it relies on Start having registered the missions
	/// first. It recomputes the active list, then saves the manager's state string so the next
	/// Start restores it.
	/// </summary>
	public static void UpdateMissionList()
	{
		MissionManager.Instance.UpdateActiveMissionList(3, true); 
		GameDB.Instance.UserDB.SetStringValue(c_MissionList, MissionManager.Instance.ActiveMissionState);
	}

	public static void ResetMissionList()
	{
		// Clears the stored string and the manager's state before ResetAllMissions, so the
		// UpdateMissionList call at the end rebuilds from an empty state and saves that fresh
		// list.
		GameDB.Instance.UserDB.SetStringValue(c_MissionList, string.Empty);
		MissionManager.Instance.ActiveMissionState = string.Empty;
		MissionManager.Instance.ResetAllMissions();
		UpdateMissionList();
	}
}

/// <summary>
/// Mission whose eligibility follows the lock settings rather than the base class's own rule.
/// </summary>
class MissionBuyBomb : MissionItem
{
	public MissionBuyBomb(Database db, string title, Material image, int count, int max, MissionItem.DifficultyType dif, MissionItem dependency) : base(db, title, image, count, max, dif, dependency, null)
	{
	}

	public override bool IsOkToActivate {
		get {
			// True when either lock probability is above zero. For example, Lock1 at 0 and Lock2
			// at 0.25 gives true, and both at 0 gives false.
			if (GameDB.Instance.Lock1Probability > 0 ||
			    GameDB.Instance.Lock2Probability > 0)
				return true;

			return false;
		}
		set {
			// Assignments are forwarded to the base class, but because the getter is an override,
			// every read of IsOkToActivate on this type still returns the lock test.
			base.IsOkToActivate = value;
		}
	}
}

/// <summary>
/// Mission whose eligibility follows the freeze setting; used for the fire and thaw missions above.
/// </summary>
class MissionBuyFire : MissionItem
{
	public MissionBuyFire(Database db, string title, Material image, int count, int max, MissionItem.DifficultyType dif, MissionItem dependency) : base(db, title, image, count, max, dif, dependency, null)
	{
	}
	
	public override bool IsOkToActivate {
		get {
			// A FreezeProbability of exactly 0 makes the mission ineligible; any positive value
			// makes it eligible.
			if (GameDB.Instance.FreezeProbability > 0)
				return true;
			
			return false;
		}
		set {
			// As with the bomb subclass, a value set here reaches the base class but never changes
			// what the getter returns.
			base.IsOkToActivate = value;
		}
	}
}

/// <summary>
/// Mission whose eligibility depends on the player's provisions state in GameState rather than on
/// database probabilities.
/// </summary>
class MissionBuyProvisions : MissionItem
{
	public MissionBuyProvisions(Database db, string title, Material image, int count, int max, MissionItem.DifficultyType dif, MissionItem dependency) : base(db, title, image, count, max, dif, dependency, null)
	{
	}
	
	public override bool IsOkToActivate {
		get {
			// Eligible only while HasUnlimitedProvisions is false. Once the player has unlimited
			// provisions, the mission stops qualifying for activation.
			if (GameState.Instance.HasUnlimitedProvisions == false)
				return true;
			
			return false;
		}
		set {
			// The setter passes the value to the base class, while reads keep coming from the
			// provisions check above.
			base.IsOkToActivate = value;
		}
	}
}
