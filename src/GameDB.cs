/*
 * Loads the game's level data, optional debug config and the player's save data into in-memory
 * databases, then serves per-level settings and per-player progress to the rest of the game.
 * SetupDatabase builds the config, master and save databases. SetupSubDB then splits out the level
 * tree and the UserData and Stats sub-databases, and registers those two with DatabaseManager and
 * Statistics. SetPuzzle, then SetLevelDB or SetFreestylePlay, choose the current puzzle and level
 * that most getters read, falling back to fixed defaults when none is set. Progress writes go to
 * userDB. Update, pause, quit and restore handling copy the save database out through GameSaver.
 */
using UnityEngine;
using System;
using System.IO;

public class GameDB : MonoBehaviour
{
	/// <summary>
	/// Singleton instance, assigned in Awake only after the first instance has finished
	/// SetupDatabase.
	/// </summary>
	private static GameDB s_DB = null;
	public TextAsset defaultDB;
	public TextAsset configDBText;
	public string userProfile = "defaultProfile";
	public string PuzzleName = string.Empty;
	public string LevelDB = string.Empty;
	public int startLevelIndex;
	public int currentLevelIndex;
	public int currentAbsoluteIndex;
	public bool dbDirty = false;
	/// <summary>
	/// Seconds between dirty checks in Update; Start overwrites it with 1.
	/// </summary>
	public float saveInterval = 15.0f;
	public bool storeSupport;
	public bool isFreestyle;
	public int freestyleIndex;
	public string currentLevelDBNamePath;
	/// <summary>
	/// Realtime timestamp before which Update skips its dirty check.
	/// </summary>
	public float nextSaveTime;
	/// <summary>
	/// Whole level data parsed from defaultDB; gameDB is its "Levels" sub-database, and each child
	/// of gameDB is one puzzle whose children are its levels.
	/// </summary>
	private Database masterDB;
	
	private Database gameDB;
	private Database currentPuzzleDB;
	private Database currentLevelDB;
	
	private Database gameConfig;
	/// <summary>
	/// Persisted player data; userDB and statsDB are its sub-databases, so replacing saveDB
	/// requires SetupSubDB to run again.
	/// </summary>
	private Database saveDB;
	private Database userDB;
	private Database statsDB;
	
	// General Levels
	private const string c_BallTypes 				= "BallTypes";
	private const string c_NumBalls 				= "NumBalls";
	private const string c_Piece1 					= "Piece1";
	private const string c_Piece2 					= "Piece2";
	
	// Pieces
	private const string c_NumPuzzles 				= "Puzzle";
		
	// Stats information
	private const string c_LevelPlayed 				= "LevelPlayed";
	
	// Probabilities of attributes
	private const string c_ItemsRemaining 			= "Remaining";
	private const string c_Locked1Probability		= "Lock1";
	private const string c_Locked2Probability		= "Lock2";
	private const string c_DelayBallDrop		    = "StartDelay";
	private const string c_Frozen					= "Freeze";
	private const string c_Bombs					= "Bomb";
	private const string c_Lightning				= "Lightning";
	private const string c_Hourglass				= "Hourglass";
	private const string c_Fire						= "Fire";
	private const string c_BombsStore				= "BombNoStore";
	private const string c_LightningStore			= "LightningNoStore";
	private const string c_HourglassStore			= "HourglassNoStore";
	private const string c_FireStore				= "FireNoStore";
	
	// Weather condition
	private const string c_Clouds					= "Clouds";
	private const string c_Redrop					= "Redrop";
	private const string c_Snow						= "Snow";
	private const string c_Rain						= "Rain";
	private const string c_MaxEmitterVel			= "MaxEmitterVelocity";
	private const string c_MaxEmitY					= "EmitYMax";
	private const string c_MinEmitY					= "EmitYMin";
		
	// Level configuration
	private const string c_Recharge					= "TimeRecharge";
	private const string c_LevelTime				= "Time";
	private const string c_CompletePuzzle			= "Completed";
	private const string c_Companion1				= "Monkey";
	private const string c_Companion2				= "Piglet";
	private const string c_Companion3				= "Sandy";
	private const string c_Horseback				= "Horseback";
	private const string c_Milestone				= "Milestone";
	private const string c_NextLevel				= "NextLevel";
	private const string c_ObstacleCount			= "Obstacles";
	private const string c_MinMarbleSize			= "MinMarbleSize";
	private const string c_MaxMarbleSize			= "MaxMarbleSize";
	private const string c_LastPuzzle				= "LastPuzzle";
	private const string c_Banner					= "DropBanner";
	private const string c_Marbleset				= "Marbleset";
	private const string c_Pebble					= "Pebble";
	private const string c_FirstShowStoryPage		= "FirstStoryPage";
	
	// Story Controlled Items
	private const string c_StoryElement 			= "StoryElement";
	
	// UserData Keys
	private const string c_BestScore				= "Score";
	
	// Sub db names
	private const string c_UserData					= "UserData";
	private const string c_Stats					= "Stats";
	
	// Jar Unlock Keys
	private const string c_JarUnlock				= "UnlockJar";
	private const string c_MarbleUnlock				= "MarbleUnlock";
	private const string c_IsJarUnlock				= "IsUnlockJar";
	private const string c_IsMarbleUnlock			= "IsMarbleUnlock";
	private const string c_PuzzleLevel				= "CurrentLevel";
	
	// Special Items
	private const string c_Irving					= "Irving";
	
	public static GameDB Instance
	{
		get
		{
			return s_DB;
		}
	}
	
	/// <summary>
	/// Must run after masterDB and saveDB exist, and again whenever saveDB is replaced, so userDB,
	/// statsDB, DatabaseManager and Statistics all point at the new save. Missing UserData or Stats
	/// sub-databases are created empty, so a fresh save still yields usable ones.
	/// </summary>
	private void SetupSubDB()
	{
		gameDB = masterDB.GetSubDB("Levels");
		
		userDB = saveDB.GetSubDB(c_UserData);
		statsDB = saveDB.GetSubDB(c_Stats);
		
		if(userDB == null)
			userDB = saveDB.CreateSubDB(c_UserData);
		
		if(statsDB == null)
			statsDB = saveDB.CreateSubDB(c_Stats);
		
		// Re-registering by name lets other systems that look these up through DatabaseManager see
		// the current instances rather than ones from a replaced save.
		DatabaseManager.Instance.ReplaceDatabase(c_UserData, userDB);
		DatabaseManager.Instance.ReplaceDatabase(c_Stats, statsDB);
		
		Statistics.Instance.DB = statsDB;
	}
	
	public void SetupDatabase(string userProfile)
	{
		string configFile = null;
		
		// A config TextAsset assigned in the inspector takes priority; otherwise the loose
		// GameOptions.txt file is tried.
		if(configDBText == null)
		{
			try
			{
				StreamReader reader = new StreamReader("assets/GameOptions.txt");
				configFile = reader.ReadToEnd();
				// Any read failure is swallowed, leaving configFile null so the game runs with an
				// empty config.
				reader.Close();	
			}
			catch 
			{
			}
						
			// An empty file is treated the same as a missing one.
			if(configFile != null && configFile.Length == 0)
				configFile = null;
		}
		else
		{
			configFile = configDBText.text;
		}
		
		if(configFile != null)
		{
			gameConfig = new Database();
			DatabaseLoader.LoadDatabase(gameConfig, configFile);
		}
		else
		{
			// Keeps gameConfig non-null so its flag lookups fall back to their defaults.
			gameConfig = new Database();
		}
		
		masterDB = new Database();
		DatabaseLoader.LoadDatabase(masterDB, defaultDB.text);
		
		saveDB = new Database();
		// Loads whatever GameSaver currently holds; SetupSubDB below creates the sub-databases if
		// this is empty.
		saveDB.LoadDatabase( GameSaver.Instance.CurrentData );
		
		SetupSubDB();
		
		this.userProfile = userProfile;
		
		// Sync
		GameSaver.Instance.Sync(GameSaver.State.NotifyConflict);
		
		// Register a callback to handle when data has been updated on the server
		GameSaver.Instance.RegisterRestoreDataCallback(GameSaverRestore);
	}

	/// <summary>
	/// Key prefix for the current level's progress entries, set by SetLevelDB from SubDBKeyName, so
	/// it matches the keys CurrentPuzzleDifficultyLevel and GetLevelCompleted build for the same
	/// level.
	/// </summary>
	string LevelDBName
	{
		get
		{  
			if(string.IsNullOrEmpty(currentLevelDBNamePath))
			{
				return string.Empty;
			}
			else
			{
				return currentLevelDBNamePath;
			}
		}
	}
	
	/// <summary>
	/// Callback from GameSaver with replacement save data. If parsing throws, it returns early and
	/// keeps the existing saveDB. Otherwise it swaps in the new save, rebuilds the sub-databases,
	/// applies any reset flags from the config, and reloads the main menu unless a
	/// SplashScreenController exists.
	/// </summary>
	private void GameSaverRestore(string newdata)
	{
		try
		{
			Database newdb = new Database();
			DatabaseLoader.LoadDatabase(newdb, newdata);
			
			Utils.Log("Current game database: " + newdata);
			// I updated our database with the new information
			saveDB = newdb;
		}
		catch 
		{
			return;
		}
		
		SetupSubDB();
		
		// The config reset flags are checked on every restore, so while a flag stays set, each
		// restore repeats the reset.
		if(gameConfig.GetBoolValue("ResetMap", false))
		{
			// The game database has been reset, so just saved the empty database
			ResetGameDatabase();
			Utils.Log("Database reset");
		}
		
		if(gameConfig.GetBoolValue("ResetCoins", false))
		{
			GameState.Coins = 500;
		}
		
		if(gameConfig.GetBoolValue("ResetTutorial", false))
		{
			Utils.Log("Reset the tutorial");
			TutorialManager.Instance.Reset();
		}
		
		// Time for the game to take on the new settings
		if(FindObjectOfType(typeof(SplashScreenController)) == null)
			LevelLoader.LoadMainMenu();
	}
	
	public Database UserDB
	{
		get
		{
			return userDB;
		}
	}
	
	/// <summary>
	/// The Get* wrappers below are constructed over userDB as it is at call time, with the given
	/// key and default.
	/// </summary>
	public DatabaseInt GetDBInt(string name, int defaultValue)
	{
		return new DatabaseInt(userDB, name, defaultValue);
	}
	
	public DatabaseBool GetDBBool(string name, bool defaultValue)
	{
		return new DatabaseBool(userDB, name, defaultValue);
	}
	
	public DatabaseString GetDBString(string name, string defaultValue)
	{
		return new DatabaseString(userDB, name, defaultValue);
	}
	
	public DatabaseFloat GetDBFloat(string name, float defaultValue)
	{
		return new DatabaseFloat(userDB, name, defaultValue);
	}
	
	/// <summary>
	/// Discards all saved progress: creates a blank save, rebuilds and re-registers the user and
	/// stats sub-databases, resets the mission list, and saves the blank state immediately so it
	/// replaces the stored data.
	/// </summary>
	public void ResetGameDatabase()
	{
		Utils.Log("Reset the game database");
		saveDB = new Database();
		SetupSubDB();
		BRAVONORMissions.ResetMissionList();
		SaveDatabase();

		TutorialManager.Instance.Reset();
	}
	
	public bool IsDirty
	{
		get
		{
			return dbDirty;
		}
		set
		{
			dbDirty = value;
		}
	}
	
	/// <summary>
	/// Serializes the whole save database to GameSaver, then clears the dirty flags on the save and
	/// both sub-databases so Update does not save again until something changes.
	/// </summary>
	public void SaveDatabase()
	{
		if(saveDB == null)
			return;
		
		Utils.Assert(saveDB != null, "The save database is NULL");
		
		// These DBs are generally smaller than 4K (chars)
		GameSaver.Instance.SaveData( saveDB.ToString(1024 * 5) );

		saveDB.IsDirty = false;
		userDB.IsDirty = false;
		statsDB.IsDirty = false;
	}
	
	/// <summary>
	/// If the name is not found, currentPuzzleDB becomes null and the guarded getters return their
	/// fallback values.
	/// </summary>
	public void SetPuzzle(string name)
	{
		currentPuzzleDB = gameDB.GetSubDB(name);
		
		if(currentPuzzleDB == null)
		{
			Utils.LogError("Unable to find puzzle database: " + name);
		}
	}
	
	public bool IsGod
	{
		get
		{
			if(gameConfig != null)
			{
				return gameConfig.GetBoolValue("God", false);
			}
			
			return false;
		}
		// Writes only to the in-memory config database.
		set
		{
			if(gameConfig != null)
				gameConfig.SetBoolValue("God", value);
		}
	}
	
	public bool ResetPremium
	{
		get
		{
			if(gameConfig != null)
			{
				return gameConfig.GetBoolValue("ResetPremium", false);
			}
			
			return false;
		}
	}
	
	public bool ResetCoins
	{
		get
		{
			if(gameConfig != null)
			{
				return gameConfig.GetBoolValue("ResetCoins", false);
			}
			
			return false;
		}
	}
	
	public bool PotOfGold
	{
		get
		{
			if(gameConfig != null)
			{
				return gameConfig.GetBoolValue("PotOfGold", false);
			}
			
			return false;
		}
	}
	
	public int NumPuzzles
	{
		get
		{
			return gameDB.NumSubDB;
		}
	}
	
	public string CurrentPuzzleName
	{
		get
		{
			return LevelDB;
		}
	}
	
	/// <summary>
	/// Number of times the current level has been completed, stored under the level's key plus
	/// "CurrentLevel"; LevelCompleted increments it.
	/// </summary>
	public int CurrentLevelDifficulty
	{
		get
		{
			return userDB.GetIntValue(LevelDBName + c_PuzzleLevel, 0);
		}
	}
	
	/// <summary>
	/// Builds a flat key from a database path by deleting every '/', e.g. "A/B/C" becomes "ABC".
	/// </summary>
	public string SubDBKeyName(Database db)
	{
		string path = db.Path;
		
		while(path.IndexOf('/') >= 0)
			path = path.Remove(path.IndexOf('/'), 1);
		
		return path;
	}
	
	/// <summary>
	/// Minimum completion count across all levels of the current puzzle, i.e. how many full passes
	/// of the puzzle are done. For counts 2, 1 and 3 it returns 1. A puzzle with no levels returns
	/// int.MaxValue.
	/// </summary>
	public int CurrentPuzzleDifficultyLevel
	{
		get
		{
			if(currentPuzzleDB == null)
				return 0;
			
			int level = int.MaxValue;
			
			for(int i = 0; i < currentPuzzleDB.NumSubDB; i++)
			{
				Database subDB = currentPuzzleDB.GetSubDB(i);
				string dbKeyName = SubDBKeyName(subDB);
				int lvl = userDB.GetIntValue(dbKeyName + c_PuzzleLevel, 0);
				level = Mathf.Min(lvl, level);
			}
			
			return level;
		}
	}
	
	/// <summary>
	/// Takes an index into gameDB's puzzle list.
	/// </summary>
	public string GetPuzzleName(int index)
	{
		Database puzzleDB = gameDB.GetSubDB(index);
		
		return puzzleDB.Name;
	}
	
	public int MarbleSet
	{
		get
		{
			if(currentPuzzleDB == null)
				return 0;
			
			return currentPuzzleDB.GetIntValue(c_Marbleset, 0);
		}
	}
	
	/// <summary>
	/// Indices 0 to 2 map to the three companion flags; any other index reports false.
	/// </summary>
	public bool HasCompanion(int index)
	{
		switch(index)
		{
			case 0:
				return userDB.GetBoolValue(c_Companion1, false);
				
			case 1:
				return userDB.GetBoolValue(c_Companion2, false);
				
			case 2:
				return userDB.GetBoolValue(c_Companion3, false);
		}
		
		return false;
	}
	
	/// <summary>
	/// firstTime is read before the write so the story element is only queued on the first unlock,
	/// not when an owned companion is set again. Marks the database dirty so Update saves it.
	/// </summary>
	public bool SetCompanion(int index, bool value)
	{
		dbDirty = true;
		bool firstTime = !HasCompanion(index);
		
		switch(index)
		{
			case 0:
				userDB.SetBoolValue(c_Companion1, value);
			
				if(value && firstTime)
					StoryElement = c_Companion1;
			break;
			
			case 1:
				userDB.SetBoolValue(c_Companion2, value);
				
				if(value && firstTime)
					StoryElement = c_Companion2;
			break;

			case 2:
				userDB.SetBoolValue(c_Companion3, value);
				
				if(value && firstTime)
					StoryElement = c_Companion3;
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Holds a single pending story key in user data; each assignment overwrites the previous one.
	/// </summary>
	public string StoryElement
	{
		get
		{
			if(userDB != null)
				return userDB.GetStringValue(c_StoryElement, string.Empty);
			return string.Empty;
		}
		set
		{
			if(userDB != null)
				userDB.SetStringValue(c_StoryElement, value);
		}	
	}	
	
	public bool IsMonkOnHorse
	{
		get
		{
			return userDB.GetBoolValue(c_Horseback, false);
		}
		set
		{
			// The "dragon" story element is queued only on the change from false to true.
			if(value && !IsMonkOnHorse)
				StoryElement = "dragon";
			
			userDB.SetBoolValue(c_Horseback, value);
			dbDirty = true;
		}
	}
	
	/// <summary>
	/// Level data decides whether this level offers a marble unlock; IsMarbleUnlocked records in
	/// user data whether the player has taken it.
	/// </summary>
	public bool MarbleUnlock
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.HasInt(c_MarbleUnlock);
		}
	}
	
	public int MarbleUnlockIndex
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_MarbleUnlock, 0);
		}
	}
	
	/// <summary>
	/// Keyed by the level's Name, not its flattened path. Only userDB is null-checked, so a current
	/// level must already be set.
	/// </summary>
	public bool IsMarbleUnlocked
	{
		get
		{
			if(userDB == null)
				return false;
			
			return userDB.GetBoolValue(currentLevelDB.Name + c_IsMarbleUnlock, false);
		}
		set
		{
			if(userDB == null)
				return;
			userDB.SetBoolValue(currentLevelDB.Name + c_IsMarbleUnlock, value);
			// Saves and flushes right away so the unlock is persisted without waiting for the next
			// Update save.
			SaveDatabase();
			GameSaver.Instance.Flush();
		}
	}
	
	public bool IsJarUnlocked
	{
		// Same key scheme and precondition as IsMarbleUnlocked, using the jar suffix.
		get
		{
			if(userDB == null)
				return false;
			
			return userDB.GetBoolValue(currentLevelDB.Name + c_IsJarUnlock, false);
		}
		set
		{
			if(userDB == null)
				return;
			userDB.SetBoolValue(currentLevelDB.Name + c_IsJarUnlock, value);
			SaveDatabase();
			GameSaver.Instance.Flush();
		}
	}
	
	public bool JarUnlock
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.HasInt(c_JarUnlock);
		}
	}
	
	public int JarUnlockIndex
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_JarUnlock, 0);
		}
	}
	
	public int GetJarIndex
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue("Jar", 0);
		}
	}
	
	public bool ShowFirstStoryPage
	{
		get
		{
			if(userDB == null)
				return true;
			
			// Defaults to true, so the first story page shows until something stores false.
			return userDB.GetBoolValue(c_FirstShowStoryPage, true);
		}
		set
		{
			if(userDB != null)
				userDB.SetBoolValue(c_FirstShowStoryPage, value);
		}
	}
	
	public int GetNumPebbles
	{
		get
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Reads the current level's "Puzzle" value, the same key NumPuzzlePieces uses with a different
	/// default.
	/// </summary>
	public int GetActivePuzzleIndex
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_NumPuzzles, 0);
		}
	}
	
	/// <summary>
	/// Reads "Puzzle" from the puzzle database rather than the level; SetLevelDB stores this as
	/// PuzzleName.
	/// </summary>
	public int GetPuzzleImageIndex
	{
		get
		{
			if(currentPuzzleDB == null)
				return 0;
			
			return currentPuzzleDB.GetIntValue(c_NumPuzzles, 0);
		}
	}
	
	public string GetDropBanner
	{
		get
		{
			if(currentLevelDB == null)
				return "standard";
			
			return currentLevelDB.GetStringValue(c_Banner, "standard");
		}
	}
	
	public float EmitYMax
	{
		get
		{
			if(currentLevelDB == null)
				return 8.0f;
		
			return currentLevelDB.GetFloatValue(c_MaxEmitY, 8.0f);
		}
	}
	
	public float EmitYMin
	{
		get
		{
			if(currentLevelDB == null)
				return 6.0f;
		
			return currentLevelDB.GetFloatValue(c_MinEmitY, 6.0f);
		}
	}
	
	public bool PuzzleCompleted
	{
		get
		{
			return userDB.GetBoolValue(LevelDBName + c_CompletePuzzle, false);
		}
	}
	
	public bool IsLastPuzzle
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.GetBoolValue(c_LastPuzzle , false);
		}
	}
	
	public float MinMarbleSize
	{
		get
		{
			if(currentLevelDB == null)
				return 1.0f;
		
			return currentLevelDB.GetFloatValue(c_MinMarbleSize, 1.0f);
		}
	}
	
	public float MaxMarbleSize
	{
		get
		{
			if(currentLevelDB == null)
				return 1.0f;
		
			return currentLevelDB.GetFloatValue(c_MaxMarbleSize, 1.0f);
		}
	}
	
	public int NumObstacleMarbles
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_ObstacleCount, 0);
		}
	}
	
	public int RechargeTime
	{
		get
		{
			if(currentLevelDB == null)
				return 60;
			
			return currentLevelDB.GetIntValue(c_Recharge, 60);
		}
	}
	
	/// <summary>
	/// Level time comes from data, defaulting to 240 seconds if the key is missing, or 60 with no
	/// level. In free-to-play past absolute level 20 it is cut by 10%, e.g. 240 becomes 216.
	/// </summary>
	public int LevelDuration
	{
		get
		{
			if(currentLevelDB == null)
				return 60;
			
			if(CurrentLevelIndexAbsolute > 20 && ApplicationState.IsFreeToPlay)
				return (int)(currentLevelDB.GetIntValue(c_LevelTime, 240) * 0.9f);
			
			return currentLevelDB.GetIntValue(c_LevelTime, 240); 
		}
	}
	
	/// <summary>
	/// Freestyle uses fixed targets of 10, or 25 after more than 10 games. Otherwise the base is
	/// 67% of the absolute level index, at least 10, scaled by 1.5% of games played once that
	/// exceeds 1, and capped at 50. Example: level 30 with 100 games gives max(10, 20) = 20, times
	/// 1.5, which is 30.
	/// </summary>
	public int NeededProvisions
	{
		get
		{
			if(currentLevelDB == null)
				return 10;
			
			if(IsFreeStylePlay)
			{
				if(BRAVONORStats.GamesPlayed > 10)
					return 25;
				return 10;
			}
		
			int gamesPlayed = BRAVONORStats.GamesPlayed;
			float diff = Mathf.Max(1.0f, gamesPlayed * 0.015f);
			
			return Mathf.Min(50, (int)((Mathf.Max(10, (int)(CurrentLevelIndexAbsolute * 0.67f))) * diff));
		}
	}
	
	public bool HasOldManIrving
	{
		get
		{
			return userDB.GetBoolValue(c_Irving, false);
		}
		set
		{
			userDB.SetBoolValue(c_Irving, value);
		}
	}
	
	public int GetNumLevelsInPuzzle
	{
		get
		{
			return currentPuzzleDB.NumSubDB;
		}
	}
	
	/// <summary>
	/// Requires currentPuzzleDB to be set. An out-of-range index returns false and leaves
	/// currentLevelDB and the name path null, but the index, PuzzleName and LevelDB fields are
	/// still updated.
	/// </summary>
	public bool SetLevelDB(int index)
	{
		currentLevelDB = currentPuzzleDB.GetSubDB(index);
		currentLevelIndex = index;
		
		currentLevelDBNamePath = currentLevelDB != null ? SubDBKeyName(currentLevelDB) : null;
		
		
		isFreestyle = false;
		BRAVONORTutorials.Instance.tutorialConnectPuzzles.IsOkToShow = true;
		
		// PuzzleName holds the puzzle's image index as text, and LevelDB holds the puzzle's name.
		PuzzleName = GetPuzzleImageIndex.ToString();
		LevelDB = currentPuzzleDB.Name;
		
		return currentLevelDB != null;
	}
	
	/// <summary>
	/// Picks a difficulty group by index from the quick-play database, then a random level in it;
	/// Random.Range with ints excludes the upper bound, so the level index runs from 0 to count
	/// minus 1. currentLevelDBNamePath, PuzzleName and LevelDB are left as they were.
	/// </summary>
	public void SetFreestylePlay(int index)
	{
		Database quickPlayDB = QuickPlayDatabase.DB;
	
		Utils.Assert(quickPlayDB != null, "Unable to locate freestyle database");
	
		currentPuzzleDB = quickPlayDB.GetSubDB(index); //levels in level
		Utils.Assert(currentPuzzleDB != null, "Unable to locate difficulty level database " + index);
	
		currentLevelDB = currentPuzzleDB.GetSubDB(UnityEngine.Random.Range(0, currentPuzzleDB.NumSubDB));
	
		isFreestyle = true;
		freestyleIndex = index;
		
		BRAVONORTutorials.Instance.tutorialConnectPuzzles.IsOkToShow = false;
	}
	
	public int LastTipID
	{
		get
		{
			return UserDB.GetIntValue("rightwhale", -1);
		}
		set
		{
			UserDB.SetIntValue("rightwhale", value);
		}
	}
	
	public bool IsFreeStylePlay
	{
		get
		{
			return isFreestyle;
		}
	}
	
	public int CurrentFreestyleIndex
	{
		get
		{
			return freestyleIndex;
		}
	}
	
	/// <summary>
	/// True when the piece, given zero-based, is awarded by an already completed level and is not
	/// one of the current level's two pieces. Data stores piece numbers from 1, hence the +1.
	/// </summary>
	public bool IsPuzzlePieceDone(int index)
	{
		if(IsPuzzlePieceDoneCompleted(index) == false)
			return false;
		
		index += 1;
		return index != currentLevelDB.GetIntValue(c_Piece1, -1) && index != currentLevelDB.GetIntValue(c_Piece2, -1);
	}
	
	/// <summary>
	/// Scans level indices 0 to 5 of the current puzzle for the level awarding this piece and
	/// returns that level's completion count; returns 0 if none is found.
	/// </summary>
	public int GetPuzzlePieceDifficultyLevel(int index)
	{
		if(currentPuzzleDB == null)
			return 1;
		
		index += 1;
		
		for(int i = 0; i < 6; i++)
		{
			Database subDB = currentPuzzleDB.GetSubDB(i);
			
			if(subDB == null)
				continue;
			
			if(index == subDB.GetIntValue(c_Piece1, -1) || index == subDB.GetIntValue(c_Piece2, -1))
			{
				return userDB.GetIntValue(SubDBKeyName(subDB) + c_PuzzleLevel, 0);
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Scans level indices 0 to 6 for the first level whose Piece1 or Piece2 equals the one-based
	/// piece number, and reports whether that level was played.
	/// </summary>
	public bool IsPuzzlePieceDoneCompleted(int index)
	{
		if(currentPuzzleDB == null)
			return false;
		
		index += 1;
		
		for(int i = 0; i < 7; i++)
		{
			Database subDB = currentPuzzleDB.GetSubDB(i);
			
			if(subDB == null)
				continue;
			
			if(index == subDB.GetIntValue(c_Piece1, -1) || index == subDB.GetIntValue(c_Piece2, -1))
			{
				return GetLevelCompleted(i);
			}
		}
		
		return false;
	}
	
	public string CurrentLevelName
	{
		get
		{
			return currentLevelDB.Name;
		}
	}
	
	/// <summary>
	/// Does not check completion, unlike IsPuzzlePieceDoneThisLevel.
	/// </summary>
	public bool WillPuzzlePieceBeDoneThisLevel(int index)
	{
		index += 1;
		return (index == currentLevelDB.GetIntValue(c_Piece1, -1) || index == currentLevelDB.GetIntValue(c_Piece2, -1));
	}
	
	public bool IsPuzzlePieceDoneThisLevel(int index)
	{
		if(IsPuzzlePieceDoneCompleted(index) == false)
			return false;
		
		index += 1;
		return index == currentLevelDB.GetIntValue(c_Piece1, -1) || index == currentLevelDB.GetIntValue(c_Piece2, -1);
	}
	
	public float MaxEmitterVelocity(float defaultVelocity)
	{
		if(currentLevelDB == null)
		{
			Utils.Log("There is no current level db");
			return defaultVelocity;
		}
		
		return currentLevelDB.GetFloatValue(c_MaxEmitterVel, defaultVelocity); 
	}
	
	public int NumBallTypes
	{
		get
		{
			if(currentLevelDB == null)
				return 5;
			
			return currentLevelDB.GetIntValue(c_BallTypes, 5);
		}
	}
	
	public int NumBalls
	{
		get
		{
			if(currentLevelDB == null)
				return 20;
			
			return currentLevelDB.GetIntValue(c_NumBalls, 20);
		}
	}
	
	public int NumPuzzlePieces
	{
		get
		{
			if(currentLevelDB == null)
				return 1;
			
			return currentLevelDB.GetIntValue(c_NumPuzzles, 1);
		}
	}
	
	public int NumBombPieces
	{
		get
		{
			return 0;
		}
		set
		{
			if(currentLevelDB != null)
				currentLevelDB.SetIntValue(c_Bombs, value);
		}
	}
	
	public int NumFirePieces
	{
		get
		{
			return 0;
		}
		set
		{
			if(currentLevelDB != null)
				currentLevelDB.SetIntValue(c_Fire, value);
		}
	}
	
	public int NumRedropPieces
	{
		get
		{
			return 0;
		}
	}
	
	public int NumLightningPieces
	{
		get
		{
			return 0;
		}
		set
		{
			if(currentLevelDB != null)
				currentLevelDB.SetIntValue(c_Lightning, value);
		}
	}
	
	public int NumHourglassPieces
	{
		get
		{
			return 0;
		}
		set
		{
			if(currentLevelDB != null)
				currentLevelDB.SetIntValue(c_Hourglass, value);
		}
	}
	
	/// <summary>
	/// Index 0 reads Piece1, defaulting to 1; any other index reads Piece2, defaulting to Piece1's
	/// value through the recursive call.
	/// </summary>
	public int GetPuzzlePiece(int index)
	{
		if(currentLevelDB == null)
			return 0;
		
		if(index == 0)
			return currentLevelDB.GetIntValue(c_Piece1, 1);
		else
			return currentLevelDB.GetIntValue(c_Piece2, GetPuzzlePiece(0));
	}
	
	public int Lock1Probability
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_Locked1Probability, 0);
		}
	}
	
	/// <summary>
	/// Note the two fallbacks: 0 with no current level, but 4 seconds when the level lacks the key.
	/// </summary>
	public float DelayBallDrop
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetFloatValue(c_DelayBallDrop, 4.0f);
		}
	}
	
	public int Lock2Probability
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			return currentLevelDB.GetIntValue(c_Locked2Probability, 0);
		}
	}
	
	public int FreezeProbability
	{
		get
		{
			if(currentLevelDB == null)
				return 0;

			return currentLevelDB.GetIntValue(c_Frozen, 0);
		}
	}
	
	public bool HasSnow
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.GetBoolValue(c_Snow, false);
		}
	}
	
	public bool HasRain
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.GetBoolValue(c_Rain, false);
		}
	}
	
	public bool IsMilestone
	{
		get
		{
			if(currentLevelDB == null)
				return false;

			return currentLevelDB.GetBoolValue(c_Milestone, false);
		}
	}
	
	/// <summary>
	/// Takes a level index within the current puzzle and reads that level's "LevelPlayed" flag
	/// under its flattened path key.
	/// </summary>
	public bool GetLevelCompleted(int level)
	{
		Database subDB = currentPuzzleDB.GetSubDB(level);
		
		if(subDB == null)
			return false;
		
		string key = SubDBKeyName(subDB);
		
		return userDB.GetBoolValue(key + c_LevelPlayed, false);
	}
	
	/// <summary>
	/// Same lookup as the single-argument overload, but by puzzle index in gameDB, so it works for
	/// puzzles other than the current one.
	/// </summary>
	public bool GetLevelCompleted(int puzzle, int level)
	{
		Database pDB = gameDB.GetSubDB(puzzle);
		
		if(pDB == null)
			return false;
		
		Database subDB = pDB.GetSubDB(level);
		
		if(subDB == null)
			return false;
		
		string key = SubDBKeyName(subDB);
		
		return userDB.GetBoolValue(key + c_LevelPlayed, false);
	}
	
	public int GetLevelScore(int puzzle, int level)
	{
		Database pDB = gameDB.GetSubDB(puzzle);
		
		if(pDB == null)
			return 0;
		
		Database subDB = pDB.GetSubDB(level);

		if(subDB == null)
			return 0;
		
		string key = SubDBKeyName(subDB);
		
		return userDB.GetIntValue(key + c_BestScore, 0);

	}
	
	public int GetLevelScore(int level)
	{
		Database subDB = currentPuzzleDB.GetSubDB(level);
		
		if(subDB == null)
			return 0;
		
		string key = SubDBKeyName(subDB);
		
		return userDB.GetIntValue(key + c_BestScore, 0);
	}
	
	public int LevelScore
	{
		get
		{
			if(currentLevelDB == null)
				return 0;
			
			string key = SubDBKeyName(currentLevelDB);
			
			return userDB.GetIntValue(key + c_BestScore, 0);
		}
		// Stores only values above the saved score, so this keeps a best score, not the last one.
		set
		{
			if(value > LevelScore && currentLevelDB != null)
			{
				string key = SubDBKeyName(currentLevelDB);
				userDB.SetIntValue(key + c_BestScore, value);
			} 
		}	
	}
	
	public bool LevelCompleted
	{
		get
		{
			return userDB.GetBoolValue(LevelDBName + c_LevelPlayed, false);
		}
		// Ignored with no current level or in freestyle play. Setting it true grants any horse or
		// companion rewards flagged in the level data and increments the level's completion count.
		// Either value writes the played flag and points NextLevelIndex one past the absolute
		// index.
		set
		{
			if(currentLevelDB == null)
				return;
			
			if(IsFreeStylePlay)
				return;
			
			if(value)
			{
				if(currentLevelDB.GetBoolValue("horseback", false))
				{
					IsMonkOnHorse = true;
				}
				
				if(currentLevelDB.GetBoolValue("monkeyking", false))
				{
					SetCompanion(0, true);
				}
				
				if(currentLevelDB.GetBoolValue("piglet", false))
				{
					SetCompanion(1, true);
				}
				
				if(currentLevelDB.GetBoolValue("sandy", false))
				{
					SetCompanion(2, true);
				}
				
				
				// The minimum count is captured before the increment. If it rises afterwards, this
				// completion finished another full pass of the puzzle; e.g. counts 1, 1, 0 with
				// the 0 level completed move the minimum from 0 to 1.
				int firstPuzzleDifficulty = CurrentPuzzleDifficultyLevel;
							
						
				userDB.SetIntValue(LevelDBName + c_PuzzleLevel, CurrentLevelDifficulty + 1);
				
				
				if(CurrentPuzzleDifficultyLevel != firstPuzzleDifficulty)
					Statistics.Instance.Incr("PuzzlesSolved", 1);
			}
			
			userDB.SetBoolValue(LevelDBName + c_LevelPlayed, value);
			
			// Go to the next level
			NextLevelIndex = CurrentLevelIndexAbsolute + 1;
			
			GameState.Instance.MoveCharacterPieces = true;
			dbDirty = true;
		}
	}
	
	public int NextLevelIndex
	{
		get
		{
			return userDB.GetIntValue(c_NextLevel, 0);
		}
		// Values of 72 or more are clamped to 71.
		set
		{
			if(value >= 72)
				value = 71;
			
			userDB.SetIntValue(c_NextLevel, value);
		}
	}
	
	public int CurrentLevelIndexAbsolute 
	{
		get
		{
			return currentAbsoluteIndex;
		}
		set
		{
			currentAbsoluteIndex = value;
		}
	}
	
	public int CurrentLevelIndex
	{
		get
		{
			return currentLevelIndex;
		}
	}
	
	/// <summary>
	/// Unity calls this both when pausing and when resuming, so the save is written and flushed in
	/// both cases.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		SaveDatabase();
		GameSaver.Instance.Flush();
	}
	
	void OnApplicationQuit()
	{
		SaveDatabase();
		GameSaver.Instance.Flush();
	}
	
	// Use this for initialization
	void Awake ()
	{
		Utils.Log("GameDB.Awake()");
		// A later duplicate removes this component and skips initialization, so the loaded
		// databases of the first instance are kept.
		if(s_DB != null && s_DB != this)
		{
			DestroyObject(this);
			
			// This was already loaded and initialized, so don't re-init
			return;
		}
		
		SetupDatabase(userProfile);
		
		// Selects the default puzzle and start level only when a puzzle database is already
		// present at this point.
		if(currentPuzzleDB != null)
		{
			SetPuzzle("Koi");
			SetLevelDB(startLevelIndex);
		}
		
		// Prevent this from being destroyed if they change scenes
		s_DB = this;
		GameObject.DontDestroyOnLoad(this);
		Utils.Log("GameDB leaving Awake()");
	}
	
	// Use this for initialization
	void Start ()
	{
		Utils.Log("GameDB.Start()");
		storeSupport = Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing);
		saveInterval = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Throttles the dirty check to once per saveInterval of real time, unaffected by time
		// scale.
		if(Time.realtimeSinceStartup < nextSaveTime)
			return;
		
		nextSaveTime = Time.realtimeSinceStartup + saveInterval;
		
		// Sub-database changes are merged into dbDirty so that writes made directly to userDB or
		// statsDB also trigger a save.
		if(userDB != null)
			dbDirty |= userDB.IsDirty;
		if(statsDB != null)
			dbDirty |= statsDB.IsDirty;
		
		if(dbDirty)
		{
			SaveDatabase();
			dbDirty = false;
		}
	}
}
