/*
 * Holds the game's long-lived shared state in one object that survives scene loads: player
 * settings, provisions, coins, power-up counts, per-puzzle match statistics and pooled sound
 * effects. Awake claims the static instance and destroys any later copy. Start must run before the
 * provision, coin and power-up members are used, because it creates their persisted backing values
 * and registers the store items whose handles Update and the text tokens read. Purchase, timeout,
 * video-complete, achievement and mission events reach this object through listeners registered in
 * Start; achievement and mission callbacks only enqueue, and Update shows one queued notice per
 * interval. Most setters write through to PlayerPrefs or to persisted wrappers and flush at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameState : MonoBehaviour {

	public static string c_Coins = "Coins";
	public static int c_MaxPosAudio = 5;
	public static int c_MaxNegAudio = 3;
	public static int c_MaxScores = 1024;			//Maximum number of scores per level
	/// <summary>
	/// Awake sizes numMatches by this value, and RecordMatch and GetRecordedMatches treat any match
	/// larger than it as out of range.
	/// </summary>
	public static int c_MaxMatchCount = 10;			//Maximum number of balls in a match

	// the static object
	private static GameState m_state;

	/// <summary>
	/// RecordMatch counts a match as a cascade whenever this is above 1, and as a first-play match
	/// otherwise.
	/// </summary>
	public int ballMultiplier = 1;

	public enum GamePlayMode {Elimination,Race,Journey};
	public GamePlayMode playMode = GamePlayMode.Race;

	public enum PlayDifficulty {Easy, Medium, Hard, Beginner, None};
	
	/// <summary>
	/// SetDifficulty overwrites this with 5, 8, 11 or 15; PlayDifficulty.None leaves the current
	/// value in place.
	/// </summary>
	public int numBallTypes = 15;

	public enum RenderTextureType {StandardOffscreen};
	
	//Challenge mode time
	public float gameTime = 5.0f;

	//Stats	
	private DatabaseInt numBombs;
	private DatabaseInt numFire;
	private DatabaseInt numHourglass;
	private DatabaseInt numLightning;
	private DatabaseInt numWildcards;
	/// <summary>
	/// Read and written only through the static Coins property, which clamps it to 0..c_MaxCoins.
	/// It stays null until Start creates it, and Coins returns 0 while it is null.
	/// </summary>
	private PersistentInt numCoins;
	/// <summary>
	/// Provisions in the jar. Writes through TotalProvisions are clamped to 0..100, but the console
	/// "set provisions" command writes this value directly.
	/// </summary>
	private DatabaseInt provisionCount;

	// a reference to the NotificationProcessor prefab
	public GameObject notificationPrefab;
	
	public enum ThemeBackground
	{
		ZenDay,
		ZenNight,
		Beach,
		Jungle,
		Done,
		
		White,
		Blue,
		Yellow,
	}
	
	public int score;						//Player's score
	public float currentTime;				//Time that player is playing for
	public PlayDifficulty difficulty;			//The difficulty setting of the game the user selected

	/* These may or may not end up mattering but have been the general structure of the game from the beginning */
	public bool isPrerelease;				//If the game is currently a beta
	public bool editorInvalidateDirty = true;
	
	/// <summary>
	/// Created with the object, so GameTimer normally returns a live timer; the null check there
	/// only logs.
	/// </summary>
	public Timers.Elapsed gameTimer = new Timers.Elapsed();
	
	//Inscriptions
	private string FacebookID = string.Empty;

	//Database table
	public Database db;
	public TextAsset LanguagesDB;
	//Some simple prefabs for the transition sequence
	public GameObject loadLevelPrefab;
	public GameObject notifyQuitPrefab;

	//An achievement was unlocked
	public GameObject showAchievementPrefab;

	//Some simple prefabs to play audio
	public GameObject positiveAudio;
	public GameObject positiveAudio4;
	public GameObject positiveAudio5;
	public GameObject negativeAudio;

	public GameObject OptionsMenu;
	public GameObject OptionsMenuPremium;
	public GameObject LanguagesMenu;
	public GameObject NotificationWindow;
	public GameObject Notification3LineWindow;
	public GameObject ScreenResolutionDialog;
	public GameObject RateApp;
	public GameObject themePopupPrefab;
	public GameObject rewardTextPrefab;
	public GameObject lowProvisionsPrefab;
	public GameObject lowProvisionsVideoPrefab;
	public GameObject gameCenterSigninPrefab;
	public GameObject gameCenterFailurePrefab;
	public GameObject welcomeBackPrefab;
	public GameObject welcomeBackNoAdsPrefab;
	public GameObject releaseNotes;
	
	//Allowed number to be playing simultaneously at any time
	private float timeSinceReward = 0.0f;
	/// <summary>
	/// Round-robin pools of AudioSources filled by PreloadAssets. Each Play*Audio method advances
	/// its own index, so up to c_MaxPosAudio positive clips of one kind, or c_MaxNegAudio negative
	/// clips, can overlap.
	/// </summary>
	private AudioSource[] posAudio = new AudioSource[c_MaxPosAudio];
	private AudioSource[] posAudio4 = new AudioSource[c_MaxPosAudio];
	private AudioSource[] posAudio5 = new AudioSource[c_MaxPosAudio];
	private AudioSource[] negAudio = new AudioSource[c_MaxNegAudio];
	
	//Next sounds in queue to be played
	private int nextPosAudio = 0;
	private int nextPosAudio4 = 0;
	private int nextPosAudio5 = 0;
	private int nextNegAudio = 0;
	
	//View prefabs

	public bool showingModalDialog = false;
	
	//Props
	public Material storeBombMaterial;
	public Material storeHourglassMaterial;
	public Material storeLightningMaterial;
	public Material storeFireMaterial;
	public Material storePowerWheelMaterial;
	public Material storeInGameCoinMaterial;
	public Material storeGodModeMaterial;
	public Material storePromotionalMaterial;
	
	public Material storeCoin1000Material;
	public Material storeCoin2000Material;
	public Material storeCoin5000Material;
	public Material storeCoin10000Material;
	public Material storeCoin25000Material;
	
	//Unlimited features
	public Material storeUnlockMaterial;
	public Material storeUnlimitedTime;
	public Material storeUnlimitedProvisions;
	
		//Notifications
	public GameObject notifyPurchaseSuccessPrefab;
	public GameObject notifyPurchaseSuccessVideoPrefab;
	public GameObject notifyStoreUnresponsivePrefab;
	//Internal stuff
	public int bestScore = 0;						//Overall best score
	public float bestTime = 0f;						//Best elimination time
	public bool isUsingTouchScreen;					//Game mode is multiple non draggable items or just the star
	
	public Texture backgroundZenDay;
	public Texture backgroundZenNight;
	public Texture backgroundBeach;
	public Texture backgroundJungle;
	
	public Texture marblesStandardHiRes;
	public Texture marblesStandardLowRes;
	public Texture marblesMismash;
	public Texture marblesMismashLow;
	public Texture marblesMetalic;
	public Texture marblesMetalicLow;
	public Texture marblesGranite;
	public Texture marblesGraniteLow;
	public Texture marblesSymbols;
	public Texture marblesSymbolsLow;
	
	//Graphics
	public ThemeBackground themeBackground;
	public ThemeMarbles themeMarbles = new ThemeMarbles();
	
	public enum ThemeMarbles
	{
		Standard,
		Mishmash,
		Metalic,
		Granite,
		Symbols,
		
		Done,
	}
	
	//Play settings
	public bool firstGamePlay = true;				//When setup screen is shown, the tutorial bar is also shown showing the "next" ball
	public float soundFXVolume = 1.0f;
	public float musicVolume = 0.75f;
	public bool inGameMusic = true;
	public bool soundFXEnabled = true;
	public bool isUsingLaser = true;
	public bool isNextBall = true;
	//Stats Section
	private int numDroppedBalls = 0;				//Keeps track of the number of balls dropped per puzzle
	public int[] numMatches;					//Keeps track of how many matches are made within a given puzzle.  Both for 1st play and cascades
	private int numFirstMatches = 0;				//Keeps track of a "first play" match.  First Tap that matches balls
	private int numDumps = 0;						//Keeps track of the number of times a player stops play
	private int numCascades = 0;					//Same as fistMatch.  This is for when a cascased match is made and records
	private int welcomeBackAward = 0;				// must be 75 - 125
	private bool bestTimeThisRound = false;			//Did the user get the best match time this round?
	private bool bestScoreThisRound = false;		//Did the user get the best score this round?
	private bool gameLevel = false;
	// External language database
	private string LanguagesTextDB = "";
	public AudioClip buttonClick;
	//Ads
	public bool ShowingAd = false;
	public float ShowAddStartTime = 0.0f;
	
	private GameObject currentOptionsMenu;
	private GameObject currentLanguageMenu;
	private GameObject currentResolutionMenu;
	private GameObject currentAppRating;
	private GameObject currentThemePopup;
	private GameObject currentNotifyWindow;
	
	/// <summary>
	/// Set by DeferredLevelLoad to 0.1 seconds of real time after the request, in the same clock as
	/// Time.realtimeSinceStartup.
	/// </summary>
	private float deferredLoadTime;

	private const string c_UseLaser = "UseLaser";
	private const string c_ShowNextBall = "ShowNextMarble";
	private const string c_UseTouch = "UseTouch";
	private const string c_MusicEnabled = "MusicEnabled";
	private const string c_SoundFXEnabled = "SoundFXEnabled";
	private const string c_MusicVolume = "MusicVolume";
	private const string c_SoundFXVolume = "SoundFXVolume";
	private const string c_PreferredLanguage = "PreferredLanguage";
	private const string c_Score = "Score";
	private const string c_Time = "Time";
	private const string c_Elimination = "Elim";
	private const string c_FirstPlay = "FirstPlay";
	private const string c_TimeScale = "TimeScale";
	private const string c_Gravity = "Gravity";
	
	/// <summary>
	/// These persisted values are created in Start; reading their Value before Start has run fails
	/// on null.
	/// </summary>
	private PersistentBool isPremiumVersion;
	private bool moveGamePieces;
	private PersistentBool useLaserPointer;
	private PersistentBool lockOrientation;
	private DatabaseBool showObjectives;
	private PersistentBool unlimitedTime;
	private PersistentInt provisionTime;
	/// <summary>
	/// Created lazily by HasUnlimitedProvisions, so reads and writes should go through that
	/// property instead of this field.
	/// </summary>
	private SecurePersistentBool unlimitedProvisions;
	private float gravity;
	private DatabaseInt lowProvisionsCounter;
	private PersistentBool didRateApp;
	private PersistentInt rateAskTime;
	private bool didPlayThisSession = false;
	
	// store handle
	private StoreItem storeItemLightning;
	private StoreItem storeItemFire;
	private StoreItem storeItemBomb;
	private StoreItem storeItemWild;
	private StoreItem storeItemUnlimited;
	private StoreItem storeItemPromotional;
	private StoreItem store1k;
	private StoreItem store5k;
	private StoreItem store10k;
	private StoreItem store15k;
	private StoreItem store25k;
	
	// notification queue
	private float notificationLast;
	/// <summary>
	/// Update compares this against Time.realtimeSinceStartup minus notificationLast, so the
	/// spacing holds even while the game is paused.
	/// </summary>
	public float notificationRate = 2.0f;			//Seconds between notifications
	const float c_AdDelay = 2.0f;
	const float c_ShortAdTime = 15.0f;
	const float c_LongAdTime = 30.0f;
	//Trivia
	public int triviaID = 0;

	//Positive Audio
	private int createdPositiveAudio = 0;
	private int createdPositiveAudio4 = 0;
	private int createdPositiveAudio5 = 0;
	private int createdNegativeAudio = 0;

	//Frames
	private int frameNumber = 0;

	//Loading key that is set when level load is called
	public string loadingKey = "loadingGeneric";
	
	//Timer bomb clips
	public AudioClip countDown60Second;
	public AudioClip countDown10Second;
	public AudioClip countDown1Second;
	
	//If true, custom options were found
	public Database customOptions;
	
	//Cheats
	public int timesPlayedThisSession = 0;
	
	/// <summary>
	/// Filled by ShowAchievementCallback and ShowMissionCallback, and drained one item per
	/// notificationRate seconds in Update.
	/// </summary>
	Queue notificationQueue = new Queue();
	//Offscreen renderers
	public RenderTexture StandardOffscreenRT;
	
	void Awake()
	{
		// Keeps a single GameState: a second copy that wakes after the first, for example when a
		// scene holding this object loads again, destroys itself and stops.
		if(m_state != null && m_state != this)
		{	//If it still or already exists, get rid of us...
			DestroyObject(gameObject);	
			return;
		}
		
		// Cleared at start-up so that the first video reward goes to provisions unless a caller
		// sets this flag first.
		IsVideoForCoins = false;
		
		m_state = this;

		Utils.Log ( "GameState: Awake - The game is now active" );

		// Lets the shared string formatter resolve the %token% names handled by the parser method
		// below.
		StringFormatter.Instance.AddStringParser(BRAVONORStringParser);
		
		// Keeps this component's object alive across level loads, so the static instance stays
		// valid.
		DontDestroyOnLoad(this);
		
		// Theme choices are stored as enum integers; a missing key gives 0, the first member of
		// each enum.
		themeBackground = (ThemeBackground) PlayerPrefs.GetInt("BackgroundTheme", 0);
		themeMarbles = (ThemeMarbles) PlayerPrefs.GetInt("MarblesTheme", 0);
		
		// One counter per match size from 3 balls upwards; RecordMatch stores a match of n balls
		// at index n-3.
		numMatches = new int[c_MaxMatchCount];
		// Defaults to 1 when the key is missing, so the first launch counts as a first play until
		// ClearFirstTimePlayingBit stores 0.
		firstGamePlay = PlayerPrefs.GetInt(c_FirstPlay,1) == 1 ? true : false;
		
		Utils.Log("GameState.Awake() - Leaving");

	}

	public void GameCenterLoginNotification() {
		Utils.InstantiateAsChild(gameCenterSigninPrefab,Vector3.zero,GetParent(),false);
	}

	public void GameCenterFailureNotification() {
		Utils.InstantiateAsChild(gameCenterFailurePrefab,Vector3.zero,GetParent(),false);		
	}

	/// <summary>
	/// Shows the low-provisions prompt at most five times in total, and only when no modal dialog
	/// is up, provisions are limited, and the jar is at or below 40% yet still holds enough for the
	/// current level. For example, 35 with 20 needed passes every check, while 45 (above 40%) or 15
	/// (below the 20 needed) returns early.
	/// </summary>
	public void ProcessProvisionWarning() {
		if (lowProvisionsCounter == null) return;
		if (IsShowingModalDialog) return;
		if (lowProvisionsCounter.Value >= 5) return;	//Show this notification only 5 times
	
		if (HasUnlimitedProvisions) return;
		
		//Check the health of the jar
		float jarPercent = (float)TotalProvisions/(float)100.0;
		if (jarPercent > 0.4f) return;
		
		//Can the level be completed with the current number of provisions ?
		if (TotalProvisions < GameDB.Instance.NeededProvisions) return;
		
		// The video variant is used only when the ad service supports videos, reports a video
		// ready, and the video prefab is assigned; otherwise the plain prompt is shown.
		if ((LANNEVEX.Advertising.Instance.CanSupportFeature(LANNEVEX.Advertising.Feature.Videos)) && 
			(LANNEVEX.Advertising.Instance.CanSupportFeature(LANNEVEX.Advertising.Feature.HasVideoReady)) &&
			lowProvisionsVideoPrefab != null) {
				Utils.InstantiateAsChild(lowProvisionsVideoPrefab,Vector3.zero,GetParent(),false);			
		}
		else
			Utils.InstantiateAsChild(lowProvisionsPrefab,Vector3.zero,GetParent(),false);
		// The count is flushed right away so the five-time limit survives a restart.
		lowProvisionsCounter.Value++;
		lowProvisionsCounter.Flush();
		// Marks a modal dialog as open, which makes this method and OpenRateApp return early until
		// something clears the flag.
		IsShowingModalDialog = true;
	}

	//Called when all missions are complete
	void NotifyAllMissionsComplete() {
		// Counts another completion of every mission; registered with the mission manager in
		// Start.
		BRAVONORAchievements.AllMissions.Count++;
	}

	//When we are put in the background, do not pass go.  Do not collect $200
	void OnApplicationPause(bool focus) {
	}

	/// <summary>
	/// Runs when an ad video completes. By default the reward is provisions; when IsVideoForCoins
	/// is set, it pays 1000 coins and resets the flag.
	/// </summary>
	void NotifyVideoWatched() {
		if (IsVideoForCoins == false) {
			// TotalProvisions clamps to 100, so adding 100 to any count from 0 to 100 leaves the
			// jar full.
			Instance.TotalProvisions += 100;
			return;
		}
		Coins += 1000;
		DialogController.CloseAllDialogs();
		// store1k carries the product id "video", so raising the purchase-success event with it
		// sends NotifyPurchaseSuccess into its video branch.
		LANNEVEX.Turf.ActionPayload<Store.NotifyPurchaseSuccess,Store.NotifyPurchaseSuccess.Payload>.Invoke(new Store.NotifyPurchaseSuccess.Payload(store1k));
		IsVideoForCoins = false;
	}

	/// <summary>
	/// Resolves one %token% to display text for the string formatter. Tokens it does not handle,
	/// and a null input, give null.
	/// </summary>
	string BRAVONORStringParser(ref string src) {
		if (src == null) return null;
		switch (src) {
			case "%score%":
				// Level-related tokens fall back to "0" (or "0%") when no level is loaded, so
				// menus can show them.
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.Score);
			case "%ip%":
				return string.Empty;
			case "%welcomecoins%":
				return WelcomeBackAward.ToString();
			case "%expires%":
				return ApplicationState.Expires;
			case "%totalpuzzles%":
				return GameDB.Instance.NumPuzzles.ToString();
			case "%journeybutton%":
				// Reading this token selects puzzle "Koi" at level 0 in GameDB as a side effect,
				// and whatever puzzle was selected before stays replaced.
				GameDB.Instance.SetPuzzle("Koi");
				GameDB.Instance.SetLevelDB(0);
				if (GameDB.Instance.LevelCompleted == false)
					return Localize.GetString("BeginJourney");
				else
					return Localize.GetString("ContinueJourney");
			case "%r%":
				// Produces a line break in the formatted text.
				return new string(new[] {'\n'});
			case "%coins%":
				return Localize.FormatInt(Coins);
			case "%currentbackground%":
				// Builds a localization key such as "Background2" from the current puzzle's image
				// index.
				return Localize.GetString("Background" + GameDB.Instance.GetPuzzleImageIndex);
			case "%versionnumber%":
				return ApplicationState.VersionNumber;
			case "%buildnumber%":
				return ApplicationState.BuildNumber.ToString();
			case "%bombs%":
				return storeItemBomb.GetPriceString;
			case "%hourglass%":
				return storeItemWild.GetPriceString;
			case "%fire%":
				return storeItemFire.GetPriceString;
			case "%lightning%":
				return storeItemLightning.GetPriceString;
			case "%wildcount%":
				return storeItemWild.GetPriceString;
			case "%droppercent%":
				if (LevelState.Instance == null) return "0%";
				return LevelState.Instance.MatchPercentage().ToString() + Localize.GetString("percentsymbol");
			case "%powerpercent%":
				if (LevelState.Instance == null) return "0%";
				// The wheel holds 8 charges, so, for example, 3 charges give (3/8)*100 = 37.5,
				// truncated to 37.
				return Localize.FormatInt((int)((LevelState.Instance.PowerWheelCharges/8.0f)*100.0f)) + Localize.GetString("percentsymbol");
			case "%timebonus%":
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.TimeBonus);
			case "%timebonusremain%":
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.GameBonusRemaining);
			case "%powerbonus%":
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.PowerWheelBonus);
			case "%totalscore%":
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.TotalScore);
			case "%dropcount%":
				if (LevelState.Instance == null) return "0";
				return Localize.FormatInt(LevelState.Instance.DropCount);
			case "%match4count%":
				if (LevelState.Instance == null) return "0";
				return LevelState.Instance.Match4Count.ToString();
			case "%match5count%":
				if (LevelState.Instance == null) return "0";
				return LevelState.Instance.Match5Count.ToString();
			case "%achievementcompleted%":
				return AchievementManager.Instance.GetCompletedAchievements().ToString();
			case "%achievementtotal%":
				return AchievementManager.Instance.GetNumAchievements().ToString();
			case "%coinbonus%":
				if (LevelState.Instance == null) return "0";
				return LevelState.Instance.CoinBonus.ToString();
			case "%needprovisions%":
				// Provisions still missing for the selected level; this becomes negative when the
				// jar already holds more than needed.
				return Localize.FormatInt(GameDB.Instance.NeededProvisions - provisionCount.Value);
			case "%needprovisionscost%":
				return Localize.FormatInt(CostToBuyProvisions);
			case "%fullprovisionscost%":
				return Localize.FormatInt(CostToBuyFullProvisions);
			case "%provisiontime%":
				// Seconds until enough provisions have regenerated at one per 60 seconds. For
				// example, needing 20 with 15 gives 300, and 40 seconds already elapsed leave 260.
				int value = (GameDB.Instance.NeededProvisions - provisionCount.Value)*60;
				int delta = Utils.DateToInt() - provisionTime.Value;
				value -= delta;
				return Utils.FormatTime(value, false, true);
			// storeItemUnlimited is only registered when the game is not free; without it a fixed
			// price string is shown.
			case "%coffeeprice%":
				if (storeItemUnlimited != null)
					return storeItemUnlimited.GetPriceString;
				return "$1.99";
			case "%stattotalplaytime%":
				return Utils.FormatTime(Statistics.Instance.GetIntStat("TimePlayed",0),true,true);
			case "%statplayed%":
				return BRAVONORStats.GamesPlayed.ToString();
			case "%statmarblesdropped%":
				return Statistics.Instance.GetIntStat("Dropped",0).ToString();
			case "%statcoinearned%":
				return Statistics.Instance.GetIntStat("CoinsCollected",0).ToString();
			case "%statcoinspent%":
				return Statistics.Instance.GetIntStat("CoinsSpent",0).ToString();
			case "%statcoinearnedgame%":
				return Statistics.Instance.GetIntStat("MostCoinsInGame",0).ToString();
			case "%statmatch3%":
				return Statistics.Instance.GetIntStat("Match3",0).ToString();
			case "%statmatch4%":
				return Statistics.Instance.GetIntStat("Match4",0).ToString();
			case "%statmatch5%":
				return Statistics.Instance.GetIntStat("Match5",0).ToString();
			case "%statmatch6%":
				return Statistics.Instance.GetIntStat("Match6",0).ToString();
			case "%statpowercharge%":
				return Statistics.Instance.GetIntStat("Charges",0).ToString();
			case "%statpowerused%":
				return Statistics.Instance.GetIntStat("PowerUsed",0).ToString();
			case "%statpuzzlessolved%":
				return Statistics.Instance.GetIntStat("PuzzlesSolved",0).ToString();
			case "%statobjectivecomplete%":
				return Statistics.Instance.GetIntStat("ObjectiveCompleted",0).ToString();
			case "%statfastgame%":
				// The stored fastest game is in seconds; anything under 10, including the 0
				// default for no record, shows "--:--".
				float fastest = Statistics.Instance.GetFloatStat("FastestGame",0);
				int seconds = (int)fastest;
				if (seconds < 10) return "--:--";
				return Utils.FormatTime(seconds, true, true);
			case "%stathighscore%":
				return Statistics.Instance.GetIntStat("HighestScore",0).ToString();
			case "%statmostdrops%":
				return Statistics.Instance.GetIntStat("MostDropsOneGame",0).ToString();
			case "%statleastdrops%":
				return Statistics.Instance.GetIntStat("LeastDropsOneGame",0).ToString();
			case "%bestbomb%":
				return Statistics.Instance.GetIntStat("BestBomb",0).ToString();
			case "%statlightningused%":
				return Statistics.Instance.GetIntStat("LightningUsed",0).ToString();
			case "%statfireused%":
				return Statistics.Instance.GetIntStat("FireUsed",0).ToString();
			case "%statbestpowerdestroy%":
				return Statistics.Instance.GetIntStat("BestPowerDestroy",0).ToString();
			case "%statbombused%":
				return Statistics.Instance.GetIntStat("BombUsed",0).ToString();
			case "%statlockbroken%":
				return Statistics.Instance.GetIntStat("Unlocked",0).ToString();
			case "%statthaw%":
				return Statistics.Instance.GetIntStat("Thawed",0).ToString();
			case "%statelectro%":
				return Statistics.Instance.GetIntStat("LightningBlast",0).ToString();
			case "%statwildused%":
				return Statistics.Instance.GetIntStat("WildUsed",0).ToString();
			case "%statprovisionsused%":
				return Statistics.Instance.GetIntStat("ProvisionsUsed",0).ToString();
			case "%bestthaw%":
				return Statistics.Instance.GetIntStat("BestThaw",0).ToString();
			case "%bestelectro%":
				return Statistics.Instance.GetIntStat("BestElectro",0).ToString();
			case "%statoutofjar%":
				return Statistics.Instance.GetIntStat("DroppedOutOfJar",0).ToString();
			case "%loading%":
				return Localize.GetString(LoadingKey);
		}
		// Null tells the caller that this parser does not recognise the token.
		return null;
	}

	public string LoadingKey {
		get { return loadingKey; }
		set { loadingKey = value; }
	}

	/// <summary>
	/// Any value is clamped into 75..125, so setting 200 stores 125 and setting 10 stores 75.
	/// </summary>
	public int WelcomeBackAward {
		get { return welcomeBackAward; }
		set {
			welcomeBackAward = Mathf.Clamp(value, 75, 125);
		}
	}
	
	//Our initialization
	void Start () 
	{
		// Parses the optional JSON test asset into a local Database that is not kept.
		if(JSONTestFile != null) {
			Database testDB = new Database();
			testDB.LoadJSONDatabase(JSONTestFile.text);
		}
		
		Utils.Log ( "GameState.Start()" );
		
		// Ads are turned off when unlimited provisions are owned; the HasUnlimitedProvisions
		// setter keeps this in step afterwards.
		LANNEVEX.Advertising.isEnabled = !HasUnlimitedProvisions;

		// Purchase success, purchase timeout and finished ad videos are delivered to this object
		// from here on.
		LANNEVEX.Turf.ActionPayload<Store.NotifyPurchaseSuccess,Store.NotifyPurchaseSuccess.Payload>.AddListener(NotifyPurchaseSuccess);
		LANNEVEX.Turf.ActionPayload<Store.NotifyPurchaseTimeout,Store.NotifyPurchaseTimeout.Payload>.AddListener(NotifyStoreUnresponsive);
		LANNEVEX.Turf.Action<LANNEVEX.Advertising.NotifyAdvertisingVideoComplete>.AddListener(NotifyVideoWatched);
		
		// Mission and achievement callbacks only queue notices; Update shows them later.
		MissionManager.Instance.RegisterAllMissionsNotification(NotifyAllMissionsComplete);
		AchievementManager.Instance.RegisterCallbacks(ShowAchievementCallback,null);
		MissionManager.Instance.RegisterAwardNotification(ShowMissionCallback);
		
		// Creates the persisted values under their storage keys. The defaults apply only when
		// nothing is stored yet, e.g. 100 provisions for a new player.
		isPremiumVersion = new PersistentBool("GoldFish",false);
		unlimitedTime = new PersistentBool("BirdWrasse",false);
		provisionTime = new PersistentInt("TomatoClown",Utils.DateToInt ());
		provisionCount = GameDB.Instance.GetDBInt("SkunkClown",100);
		rateAskTime = new PersistentInt("giantclam",0);
		didRateApp = new PersistentBool("landshark",false);
		lowProvisionsCounter = GameDB.Instance.GetDBInt("LowProvisions",0);
		
		// Clears the paid unlocks when the game database asks for it.
		if(GameDB.Instance.ResetPremium) {
			isPremiumVersion.Value = false;
			unlimitedTime.Value = false;
			unlimitedProvisions.Value = false;
		}
		
		// Set after the reset above, so unlimited time ends up on at every start whatever
		// ResetPremium said.
		unlimitedTime.Value = true;
		useLaserPointer = new PersistentBool("Damsel",true);
		lockOrientation = new PersistentBool("Tang",false);
		// New players start with 500 coins.
		numCoins = new PersistentInt("FireAngel",500);
		numBombs = GameDB.Instance.GetDBInt("ReefShark",0);
		numHourglass = GameDB.Instance.GetDBInt("WhaleShark",0);
		numLightning = GameDB.Instance.GetDBInt("Moray",0);
		numFire = GameDB.Instance.GetDBInt("Stingray", 0);
		numWildcards = GameDB.Instance.GetDBInt("Gunnel",0);
		showObjectives = GameDB.Instance.GetDBBool("ShowObjectives",true);
		
		// When both flags are set, PotOfGold runs second and leaves 50000 coins.
		if(GameDB.Instance.ResetCoins) {
			Coins = 500;
		}
		if(GameDB.Instance.PotOfGold)
			Coins = 50000;
		
		// Every AddStoreItem call below needs the store singleton to exist by now.
		Utils.Assert(Store.Instance != null, "Where is the store?");

		// Registers an unlock item only in the freemium build and an unlimited-time item only in
		// the free-to-play build; neither handle is kept.
		if (ApplicationState.IsFreemium) {
			//Setup Unlocked Game option
			Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				1,
				"unlock",
				storeUnlimitedTime,
				"BuyUnlockGame",
				"Charge the power wheel",
				"$2.99",
				2.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
		}

		if (ApplicationState.IsFreeToPlay) {
			//Setup unlimited time options
			Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				1,
				"unlimitedtime",
				storeUnlimitedTime,
				"BuyUnlimitedTime",
				"Unlimited Time",
				"$2.99",
				2.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
		}
		
		// Handles are kept only for the items whose prices or quantities are read later, by the
		// %token% parser and Update.
		storeItemLightning = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"lightning",
			storeLightningMaterial,
			"BuyLightning",
			"Destroy all marbles of one type",
			null,	
			400f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));
		
		storeItemBomb = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"bomb",
			storeBombMaterial,
			"BuyCherryBomb",
			"Destroy marbles in a given area",	
			null,
			250f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));
		
		storeItemFire = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"fire",
			storeFireMaterial,
			"BuyFire",
			"Thaw frozen marbles in a given area",	
			null,
			250f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));

		lowProvisionsCounter = GameDB.Instance.GetDBInt("LowProvisions",0);
		
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"hourglass",
			storeHourglassMaterial,
			"BuyHourglass",
			"Add game time",
			null,
			250f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));
		
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"powerwheel",
			storePowerWheelMaterial,
			"BuyPower",
			"Charge the power wheel",
			null,	
			100f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));

		storeItemWild = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"wildcard",
			storePowerWheelMaterial,
			"BuyPower",
			"Charge the power wheel",
			null,	
			100f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));
		
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(
			1,
			"provisions",
			storeUnlimitedProvisions,
			"BuyUnlimitedProvisions",
			"Unlimited Provisions",
			null,	
			100f,
			5,
			StoreItem.CurrencyType.InGameCurrency,
			true));
		
		// The three skip items reuse the provisions material and text, differing only in product
		// id.
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(1,"skip1",storeUnlimitedProvisions,"BuyUnlimitedProvisions","Unlimited Provisions",null,100f,5,StoreItem.CurrencyType.InGameCurrency,true));
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(1,"skip2",storeUnlimitedProvisions,"BuyUnlimitedProvisions","Unlimited Provisions",null,100f,5,StoreItem.CurrencyType.InGameCurrency,true));
		Store.Instance.AddStoreItem(new BRAVONORStoreItem(1,"skip3",storeUnlimitedProvisions,"BuyUnlimitedProvisions","Unlimited Provisions",null,100f,5,StoreItem.CurrencyType.InGameCurrency,true));
		
		//Setup Remove ads option
		if (ApplicationState.IsGameFree == false) {
			storeItemUnlimited = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"unlimitedprovisions",
				storeUnlimitedProvisions,
				"StoreBuyUnlimitedProvisions",
				"Buy 25,000 coins",
				"$2.99",
				2.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
			
			// The free-coins promotion is added only when the store reports promotion support.
			if (Store.Instance.CanSupportFeature(Store.Capabilities.Promotions)) {
				storeItemPromotional = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
					0,
					"promotion",
					storePromotionalMaterial,
					"StoreGetFreeCoins",
					"Buy 25,000 coins",
					"Free",
					0,
					1,
					StoreItem.CurrencyType.Promotional,
					true));
			}

			// Product id "video" is the one NotifyPurchaseSuccess treats as the ad-video reward.
			store1k = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"video",
				storePromotionalMaterial,
				"Buy1kCoins",
				"Free 1,000 coins",
				"Free",
				0,
				1,
				StoreItem.CurrencyType.InGameCurrency,	//1,000 coins actually.
				true));

			
			store5k = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"5000coins",
				storeCoin2000Material,
				"Buy5kCoins",
				"Buy 5,000 coins",
				"$1.99",
				1.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
			
			store10k = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"10000coins",
				storeCoin5000Material,
				"Buy10kCoins",
				"Buy 10,000 coins",
				"$2.99",
				2.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
			
			store15k = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"15000coins",
				storeCoin10000Material,
				"Buy15kCoins",
				"Buy x,xxx coins",
				"$3.99",
				3.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));
			
			store25k = Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"25000coins",
				storeCoin25000Material,
				"Buy25kCoins",
				"Buy 25,000 coins",
				"$4.99",
				4.99f,
				1,
				StoreItem.CurrencyType.IAP,
				true));

			store1k.Quantity = 1000;
			// Marked validated at once, since this item is granted by watching a video rather than
			// through a store purchase.
			store1k.Validated = true;
		}


		// The god-mode item appears only in prerelease or debug builds.
		if (ApplicationState.IsPreRelease || ApplicationState.IsDebugBuild) {
			Store.Instance.AddStoreItem(new BRAVONORStoreItem(
				0,
				"godmode",
				storeGodModeMaterial,
				"GodMode",
				"Charge the power wheel",
				null,
				0,
				5,
				StoreItem.CurrencyType.InGameCurrency,
				true));
		}
	
		//Setup JOMD Leader Boards
		for (int i=0;i < 12;i++) {
			// Registers one leaderboard for each of the first 12 puzzle indices, passing the
			// puzzle name for both constructor arguments.
			Utils.Log("Create leaderboard " + GameDB.Instance.GetPuzzleName(i));
			LeaderboardManager.Instance.AddLeaderboard(new Leaderboard(GameDB.Instance.GetPuzzleName(i),GameDB.Instance.GetPuzzleName(i)));
		}

		Utils.Log("GameState.Start() - Leave");
	}

	/// <summary>
	/// Queue entry carrying either an achievement or a mission. Update checks the two fields
	/// separately, so an entry with both set would show two notices.
	/// </summary>
	class Notification : List.Element {
		public AchievementItem achievement;
		public MissionItem mission;

		public Notification() {
		}
	}

	/// <summary>
	/// Queues the notice, then saves the game database and flushes the saver right away so the
	/// unlocked achievement is persisted before it is shown.
	/// </summary>
	void ShowAchievementCallback(AchievementItem item) {
		Notification n = new Notification();
		n.achievement = item;
		notificationQueue.Add(n);
		GameDB.Instance.SaveDatabase();
		GameSaver.Instance.Flush();
	}
	
	/// <summary>
	/// Counts a completed objective. The 25-coin bonus is paid here only when no level is running.
	/// </summary>
	void ShowMissionCallback(MissionItem item) {
		Notification n = new Notification();
		n.mission = item;
		Statistics.Instance.Incr("ObjectiveCompleted",1);
		if (LevelState.Instance == null) {
			Coins += 25;
		}
		notificationQueue.Add(n);
	}

	//Preload audio sources
	void PreloadAssets() {
		// Each call creates at most one audio object, filling the pools in the order positive,
		// positive-4, positive-5, negative, so repeated calls spread the instantiation cost.
		if (createdPositiveAudio < c_MaxPosAudio && positiveAudio) {
			GameObject go = (GameObject) Instantiate(positiveAudio);
			if (go) {
				posAudio[createdPositiveAudio] = (AudioSource) go.GetComponent(typeof(AudioSource));
				go.name = "Positive Audio " + createdPositiveAudio.ToString();			
                // In the editor the sources are parented under this object to keep the hierarchy
                // tidy; builds leave them at the root.
                if (Application.isEditor) {
                    posAudio[createdPositiveAudio].transform.parent = transform;
                }				
				// The sources must outlive scene loads, because the pools keep their references
				// for the whole session.
				DontDestroyOnLoad(go);
				++createdPositiveAudio;
				// Stops after one creation so that Preloading stays true until every pool is full.
				return;
			}
			else {
				Utils.LogError("Failed to create positive audio source");
			}
		}
		
		if (createdPositiveAudio4 < c_MaxPosAudio && positiveAudio4) {
			GameObject go = (GameObject) Instantiate(positiveAudio4);
			if (go) {
				posAudio4[createdPositiveAudio4] = (AudioSource) go.GetComponent(typeof(AudioSource));
				go.name = "Positive Audio4 " + createdPositiveAudio4.ToString();			
                if (Application.isEditor) {
                    posAudio4[createdPositiveAudio4].transform.parent = transform;
                }				
				DontDestroyOnLoad(go);
				++createdPositiveAudio4;
				return;
			}
			else {
				Utils.LogError("Failed to create positive audio source");

			}
		}

		if (createdPositiveAudio5 < c_MaxPosAudio && positiveAudio5) {
			GameObject go = (GameObject) Instantiate(positiveAudio5);
			if (go) {
				posAudio5[createdPositiveAudio5] = (AudioSource) go.GetComponent(typeof(AudioSource));
				go.name = "Positive Audio5 " + createdPositiveAudio5.ToString();			
                if (Application.isEditor) {
                    posAudio5[createdPositiveAudio5].transform.parent = transform;
                }				
				DontDestroyOnLoad(go);
				++createdPositiveAudio5;
				return;
			}
			else {
				Utils.LogError("Failed to create positive audio source");

			}
		}

		if (createdNegativeAudio < c_MaxNegAudio && negativeAudio) {
			GameObject go = (GameObject) Instantiate(negativeAudio);
			if (go) {
				negAudio[createdNegativeAudio] = (AudioSource) go.GetComponent(typeof(AudioSource));
				go.name = "Negative Audio " + createdNegativeAudio.ToString();	
				DontDestroyOnLoad(go);		
                if (Application.isEditor) {
					negAudio[createdNegativeAudio].transform.parent = transform;
				}				
				++createdNegativeAudio;
				return;
			}
		}
		
		// Reached only when no pool had anything left to create; a missing prefab counts as
		// nothing to create.
		Preloading = false;
	}

	[CUDLR.Command("set", "Sets values (unlimitedprovisions, provisions)", true)]
	public static void CUDLRSetValue(string[] args) {
		for (int i=0;i < args.Length;i++) {
			switch (args[i]) {
				case "unlimitedprovisions":
					Instance.HasUnlimitedProvisions = true;
					Utils.Log("setting unlimited provisions");
					return;
				
				case "provisions":
					int p;
					// The value must follow the keyword and parse as an integer; otherwise nothing
					// changes.
					if (i + 1 < args.Length && int.TryParse(args[i+1],out p)) {
						Instance.provisionCount.Value = p;
						Utils.Log ("Setting provision count to " + p);
					}
					return;
				
				case "coins":
					int cDelta;
					if (i + 1 < args.Length && int.TryParse(args[i+1],out cDelta)) {
						// Goes through the Coins setter, so the value is clamped to 0..c_MaxCoins
						// and flushed.
						Coins = cDelta;
						Utils.Log ("Coins set to " + cDelta);
					}
					return;
			}
		}
	}
	
	[CUDLR.Command("remove", "Remove values (unlimitedprovisions)", true)]
	public static void CUDLRRemoveValue(string[] args) {
		for (int i=0;i < args.Length;i++) {
			switch (args[i]) {
			case "unlimitedprovisions":
				Instance.HasUnlimitedProvisions = false;
				Utils.Log("removing unlimited provisions");
				return;
			}
		}
	}
	
	//Called Frame Update for use with the GUI

	void Update() {
		
		//Cheat for simulator
		if (Application.isEditor && Input.GetKeyDown (KeyCode.C)) {
			// In the editor, pressing C adds 1000 coins through the clamping Coins setter.
			Coins += 1000;
		}
		// Process notifications
		if (notificationQueue.IsEmpty == false)
			if ((Time.realtimeSinceStartup - notificationLast) >= notificationRate) {
				// Real time keeps the notices paced even when Time.timeScale is 0 during a pause.
				notificationLast = Time.realtimeSinceStartup;
				// Only one queued entry is shown per interval; the rest wait for later frames.
				Notification notification = notificationQueue.GetNext() as Notification;
				if (notification != null) {
					if (showAchievementPrefab && notification.achievement != null) {
						Utils.Log("Showing achievement");
						GameObject go = (GameObject) Instantiate(showAchievementPrefab);
						if (go != null) {
							go.GetComponent<ShowAchievement>().BeginShowAchievement(notification.achievement);
							// Notices go under the shared notification object when one exists,
							// otherwise under the current scene's parent from GetParent.
							if (NotificationObject.Instance != null)
								go.transform.parent = NotificationObject.Instance.transform;
							else
								go.transform.parent = GetParent().transform;
						}
					}
					if (showAchievementPrefab && notification.mission != null) {
						Utils.Log("Showing mission");
						GameObject go = (GameObject) Instantiate(showAchievementPrefab);
						if (go != null) {
							go.GetComponent<ShowAchievement>().BeginShowMission(notification.mission);
							if (NotificationObject.Instance != null)
								go.transform.parent = NotificationObject.Instance.transform;
							else
								go.transform.parent = GetParent().transform;
						}
					}
				}
			}
		
		// Each pack stays on sale only while buying it cannot pass the 600000 cap: the threshold
		// is the cap minus the pack size, e.g. 600000 - 5000 = 595000 for store5k.
		store1k.Quantity = Coins < 599000 ? 1 : 0;
		store5k.Quantity = Coins < 595000 ? 1 : 0;
		store10k.Quantity = Coins < 590000 ? 1 : 0;
		store15k.Quantity = Coins < 585000 ? 1 : 0;
		store25k.Quantity = Coins < 575000 ? 1 : 0;
		
		return;
	}
	
	public Timers.Elapsed GameTimer {
		get
		{
			// Only logs; the null value is still returned to the caller.
			if (gameTimer == null) {
				Utils.LogError("GameTimer is null");
			}
			return gameTimer;
		}
	}
	
	public int FrameNumber {
		get	{
			return frameNumber;
		}
	}
	
	/// <summary>
	/// Shows a notification dialog under the given parent with a title id and description text.
	/// </summary>
	public void NotificationDialog(string titleID, string description, GameObject parent) {
		//Create the prefab, set the text with our value
		GameObject notification = Utils.InstantiateAsChild(notificationPrefab, Vector3.zero, parent, false);
		
		notification.GetComponent<NotificationDialogController>().SetNotification(titleID, description);
	}

	//Returns true if level can be closed early
	public bool TerminateGameEarly() {
		// Early quit is allowed only when the custom options say so; without custom options it is
		// refused.
		if (customOptions != null) 
			return customOptions.GetBoolValue("QuitLevelEarly",false);
		return false;
	}
	
	/// <summary>
	/// Test outcome from the custom options: 2 forces a win, 1 a loss, and 0 alternates with
	/// timesPlayedThisSession, winning on odd counts such as 1 or 3. Any other value, or no custom
	/// options, gives a win.
	/// </summary>
	public bool GetCheatWinLoss() {
		if (customOptions != null) 
			{
				int option = customOptions.GetIntValue("WinOrLoss",0);
				if (option == 2) return true;	//Winner
				if (option == 1) return false;
				if (option == 0) {	//When the user chooses 0 it then alternates
					if (timesPlayedThisSession%2 == 1)
						return true;
					return false;
				}
			}
		return true;
	}
	
	public int GetTriviaID()
	{
		return triviaID;
	}

	public int GetNumBallTypes()
	{
		return numBallTypes;
	}
	
	public void SetNumBallTypes(int num)
	{
		numBallTypes = num;
	}

	/// <summary>
	/// Returns the lower-cased folder above the game's data folder on Windows, or above the
	/// bundle's "contents" folder on macOS, e.g. "/apps/game.app/contents" becomes
	/// "/apps/game.app/". The marker must be in the path, because Substring fails on the -1
	/// LastIndexOf gives when it is missing.
	/// </summary>
	public static string BrandingPath() {
		string path = Application.dataPath.ToLower();
		Utils.Log ("The branding path is: " + path);
        if ( Application.platform == RuntimePlatform.WindowsPlayer ) {
            path = path.Substring(0, path.LastIndexOf("jarofmarbles_data"));
        }
        if ( Application.platform == RuntimePlatform.OSXPlayer ) {
            path = path.Substring(0, path.LastIndexOf("contents"));
        }
        return path;
	}

	//Playdifficulty set/get
	public PlayDifficulty GetDifficulty()
	{
		return difficulty;
	}
	
	/// <summary>
	/// Stores the difficulty and sets the number of marble types it plays with; None changes only
	/// the stored difficulty.
	/// </summary>
	public void SetDifficulty(PlayDifficulty diff)
	{
		difficulty = diff;
		
		switch(diff)
		{
			case PlayDifficulty.Beginner:
				SetNumBallTypes(5);
				break;
			case PlayDifficulty.Easy:
				SetNumBallTypes(8);
				break;
			case PlayDifficulty.Medium:
				SetNumBallTypes(11);
				break;
			case PlayDifficulty.Hard:
				SetNumBallTypes(15);
				break;
		}
	}
	
	/// <summary>
	/// Shows floating reward text only while the game timer runs and the prefab is assigned.
	/// </summary>
	public void ShowReward(string text) {
		if (!rewardTextPrefab)
			return;
		
		if (GameTimer.IsTimerRunning == false)
			return;
		
		// Stores the adjusted game time, which includes the dump penalty from GetCurrentGameTime,
		// at the moment of the reward.
		timeSinceReward = GetCurrentGameTime();
		
		GameObject go = Instantiate(rewardTextPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		if (!go) {
			return;
		}
		
		RewardText rewardText = go.GetComponent(typeof(RewardText)) as RewardText;
		
		rewardText.SetText(text);
	}

	/// <summary>
	/// Fixed to false.
	/// </summary>
	public static bool IsIPad {
		get { return false; }
	}
	
	//These are used to handle options
	public GamePlayMode PlayMode 
	{
		get { return playMode; }
		set { playMode = value; }
	}
	
	/// <summary>
	/// These option queries read the optional custom options database and fall back to a fixed
	/// default when none was loaded.
	/// </summary>
	public bool CanChangeLanguages() {
		if (customOptions != null)
			return customOptions.GetBoolValue("ChangeLanguages",true);
		return true;
	}
	
	public bool IsSimulateiOS() 
	{
		if (customOptions != null)
			return customOptions.GetBoolValue("SimulateiOS",false);
		return false;
	}
	
	public bool ShowPremium() 
	{
		if (customOptions != null)
			return customOptions.GetBoolValue("ShowPremium",false);
		return false;
	}
	
	public bool SimulateFBLogin() 
	{
		if (customOptions != null)
			return customOptions.GetBoolValue("SimulateFBLogin",false);
		return false;		
	}
	
	public bool IsStickyBall() 
	{
		return false;
	}
	
	public bool IsFirstTimePlaying() 
	{
		return firstGamePlay;
	}
	
	/// <summary>
	/// Persists the cleared flag so later launches skip first-play behaviour.
	/// </summary>
	public void ClearFirstTimePlayingBit() 
	{
		firstGamePlay = false;
		PlayerPrefs.SetInt(c_FirstPlay, 0);
	}
	
	/// <summary>
	/// Clears the score and every per-puzzle counter; best score and best time are kept.
	/// </summary>
	public void ResetScore() 
	{
		score = 0;
		
		numDumps = 0;
		numDroppedBalls = 0;
		numCascades = 0;
		numFirstMatches = 0;
		
		for (int i= 0;i < c_MaxMatchCount;i++)
			numMatches[i] = 0;
	}
	
	public int GetNumDroppedBalls()
	{
		return numDroppedBalls;
	}

	//Play Stats. Drops
	public void RecordDropBall() 
	{
		++numDroppedBalls;
	}
	
	//Play stats. Dumps
	public void RecordDumpBall()
	{
		++numDumps;
	}
	
	//Play stats. Matches
	public int GetNumMatches() 
	{
		// Sums every match size, so first-play and cascade matches are both included.
		int num = 0;
		for (int i = 0;i < c_MaxMatchCount;++i) 
		{
			num += numMatches[i];
		}
			
		return num;
	}
	
	public int GetNumFirstMatches() 
	{
		return numFirstMatches;
	}
	
	public int GetNumDumps() 
	{
		return numDumps;
	}
	
	/// <summary>
	/// Matches of 3 up to c_MaxMatchCount balls are recorded; anything outside that range is
	/// ignored without counting.
	/// </summary>
	public void RecordMatch(int numBallsInMatch) {
		if (numBallsInMatch < 3) return;						//Illegal Match
		if (numBallsInMatch > c_MaxMatchCount) return;			//Illegal Match
		
		if (ballMultiplier > 1.0f)		//Cascade match
			++numCascades;
		else
			++numFirstMatches;
		
		// A 3-ball match lands at index 0, a 5-ball match at index 2.
		++numMatches[numBallsInMatch-3];
	}
		
	public int GetNumCascades()
	{
		return numCascades;
	}
	
	/// <summary>
	/// Reads the counter for one match size with the same n-3 index mapping; out-of-range sizes
	/// give 0.
	/// </summary>
	public int GetRecordedMatches(int numBalls)
	{
		if (numBalls < 3) 
			return 0;
		if (numBalls > c_MaxMatchCount)
			return 0;
		
		return numMatches[numBalls-3];
	}
	
	//Some player status stuff
	public int GetMaxMatches()
	{
		// Returns the highest index holding any match rather than a ball count, e.g. 2 when the
		// largest match had 5 balls, and 0 when none were made.
		int max = 0;
		
		for (int i = 0;i < c_MaxMatchCount;i++)
		{
			if (numMatches[i] > 0)
				max = i;
		}
		
		return max;
	}
	
	public int GetGameTimeMinutes()
	{
		return Utils.SecondsToMinutes(gameTime);
	}
	
	public void OpenResolutionMenu()
	{
		if(ScreenResolutionDialog)
			currentResolutionMenu = Instantiate(ScreenResolutionDialog) as GameObject;
	}

	public void CloseResolutionMenu()
	{
		if(currentResolutionMenu)
			DestroyObject(currentResolutionMenu);
	}
	
	public void OpenLanguagesMenu()
	{
		if(LanguagesMenu)
			currentLanguageMenu = Instantiate(LanguagesMenu) as GameObject;
	}
	
	public void CloseLanguagesMenu()
	{
		if(currentLanguageMenu)
			DestroyObject(currentLanguageMenu);
	}	
	
	/// <summary>
	/// Picks the three-line window when text3 is not empty; text3 must not be null. Nothing happens
	/// when the two-line prefab is unassigned.
	/// </summary>
	public void OpenNotificationWindow(string text1, string text2, string text3, float time) {
		if(NotificationWindow) {
			currentNotifyWindow = Instantiate(text3.Length > 0 ? Notification3LineWindow : NotificationWindow) as GameObject;
			NotifyWindow notify = currentNotifyWindow.GetComponent(typeof(NotifyWindow)) as NotifyWindow;
			if (notify) {
				notify.SetNotification(text1, text2, text3, time);
			}
		}
	}
	
	public void CloseNotificationWindow() {
		currentNotifyWindow = null;
	}

	/// <summary>
	/// Chooses where dialogs are attached, preferring in order the shared centre object, the map
	/// screen's centre, the drop controller's centre, and finally this object.
	/// </summary>
	public GameObject GetParent() {
		if (GameCenterObject.Instance != null)
			return GameCenterObject.Instance.gameObject;

		if (MapSelector.Instance != null)
			return MapSelector.Instance.MapCenter;
		
		if (DropController.Instance != null)
			return DropController.Instance.gameCenterObject;
		
		return gameObject;
	}
	
	/// <summary>
	/// Closes any open dialogs before showing the store-unresponsive notice, so it is the only one
	/// showing.
	/// </summary>
	public void NotifyStoreUnresponsive(Store.NotifyPurchaseTimeout.Payload payload) {
		if (notifyStoreUnresponsivePrefab) {

			//Clear out any other modal dialogs
			DialogController.CloseAllDialogs();

			Utils.InstantiateAsChild(notifyStoreUnresponsivePrefab,Vector3.zero,GetParent(),false);
		}
	}
	
	/// <summary>
	/// Handles purchase-success events, whether from the store or raised by NotifyVideoWatched.
	/// </summary>
	public void NotifyPurchaseSuccess(Store.NotifyPurchaseSuccess.Payload payload) {
		//Nested -- Handle the video in a different manner
		if (payload.item.ProductID != "video") {
			// For anything other than the video reward, the notice is shown only for real-money
			// purchases, and only when the store does not show its own success message.
			if (payload.item.Currency != StoreItem.CurrencyType.IAP || Store.Instance.CanSupportFeature (Store.Capabilities.DisplayPurchaseSuccess))
				return;
			if (notifyPurchaseSuccessPrefab) {
				GameObject go = Utils.InstantiateAsChild(notifyPurchaseSuccessPrefab,Vector3.zero,GetParent (),false);
				PurchaseSuccess success = go.GetComponent<PurchaseSuccess>();
				if (success) {
					success.SuccessBuyItem(payload.item as BRAVONORStoreItem);
				}
				
			}
		} else if (notifyPurchaseSuccessVideoPrefab) {
			GameObject go = Utils.InstantiateAsChild(notifyPurchaseSuccessVideoPrefab,Vector3.zero,GetParent(),false);
			PurchaseSuccess success = go.GetComponent<PurchaseSuccess>();
			if (success) {
				success.SuccessBuyItem(payload.item as BRAVONORStoreItem);
			}
		}
	}
	
	/// <summary>
	/// Paused means timeScale is zero; setting false restores normal speed 1 rather than any
	/// earlier scale.
	/// </summary>
	public static bool IsGamePaused {
		get { return Mathf.Approximately(Time.timeScale,0.0f); }
		set { Time.timeScale = value ? 0.0f : 1.0f; }
	}

	/// <summary>
	/// Rating is possible only when the config supplies a non-empty rating URL.
	/// </summary>
	public bool CanRateGame {
		get { return !String.IsNullOrEmpty(Config.GetString("RateURL",string.Empty).Value); }
	}
	
	public bool IsAppRated {
		get { return didRateApp.Value; }
		set { didRateApp.Value = true; }
	}
	
	public bool DidUserPlayThisSession {
		get { return didPlayThisSession; }
		set { didPlayThisSession = value; }
	}
	
	/// <summary>
	/// Asks for a rating only when the app is not rated, no modal dialog is open, the player played
	/// this session, and enough time has passed since the last check.
	/// </summary>
	public void OpenRateApp() {
		if (didRateApp.Value) return;
		if (IsShowingModalDialog) return;
		if (!(DidUserPlayThisSession)) return;
		
		int now = Utils.DateToInt();
		// The gap is measured in the units of Utils.DateToInt and compared against the last check
		// stored in rateAskTime.
		if ((now - rateAskTime.Value) < 25) return;
		// The check time is stored before the URL and game-count tests, so a check that shows
		// nothing still restarts the wait.
		rateAskTime.Value = now;
		rateAskTime.Flush();
		
		if (!(CanRateGame)) return;
		int nGames = BRAVONORStats.GamesPlayed;
		// The prompt appears only when the games-played count is exactly one of these values.
		if (nGames == 5 || nGames == 8 || nGames == 12 || nGames == 18 || nGames == 21) {
			Utils.InstantiateAsChild(RateApp,Vector3.zero,GetParent(),false);
			IsShowingModalDialog = true;
		}
	}

	/// <summary>
	/// Limits ShowWelcomeBack to one effective call per session.
	/// </summary>
	private bool okToShowWelcomeBack = true;
	/// <summary>
	/// On the first call of a session, shows this version's release notes if they are unseen,
	/// enabled in config, and the player has played more than one game; otherwise it may show a
	/// welcome-back dialog.
	/// </summary>
	public void ShowWelcomeBack() {
		if (!okToShowWelcomeBack) return;
		string relNote = "relnotes" + ApplicationState.VersionNumber;
		if (!GameDB.Instance.UserDB.GetBoolValue(relNote,false) && 
			releaseNotes != null &&
			Config.GetBool("ShowReleaseNotes",false).Value && 
			BRAVONORStats.GamesPlayed > 1) {
				Utils.InstantiateAsChild(releaseNotes,Vector3.zero,GetParent(),false);
				GameDB.Instance.UserDB.SetBoolValue(relNote,true);
				okToShowWelcomeBack = false;
				return;
		}
		
		// Marks this version's notes as seen even when they were not shown, so they will not
		// appear on a later launch.
		GameDB.Instance.UserDB.SetBoolValue(relNote,true);
		
		// Selects puzzle "Koi" level 0 in GameDB; the welcome-back dialog appears only when that
		// level is completed.
		GameDB.Instance.SetPuzzle("Koi");
		GameDB.Instance.SetLevelDB(0);
		okToShowWelcomeBack = false;
		if (!GameDB.Instance.LevelCompleted)
			return;
		
		bool crossPromote = false;
		// Cross-promotion needs a non-empty URL in the config and the "crosspromote" flag, which
		// defaults to true; otherwise the no-ads variant is used.
		crossPromote |= !string.IsNullOrEmpty(Config.GetString("jomurl",string.Empty).Value); 
		if (crossPromote && Config.GetBool("crosspromote",true).Value) {
			Utils.InstantiateAsChild(welcomeBackPrefab,Vector3.zero,GetParent(),false);
		}
		else {
			Utils.InstantiateAsChild(welcomeBackNoAdsPrefab,Vector3.zero,GetParent(),false);
		}
	}
		
	//Some transaction related stuff
	public void SetBestTime(float time) {
		// Raises the per-round flag that IsNewBestTime reports; nothing in this class clears it.
		bestTime = time;
		bestTimeThisRound = true;
	}
	
	public void SetCurrentGameTime(float time) {
		currentTime = time;
	}
	
	public void DecCurrentGameTime(float time) {
		currentTime -= time;	
	}
	
	public void IncrCurrentGameTime(float time) {
		currentTime += time;	
	}
	
	/// <summary>
	/// In Elimination and Race each dump adds 10 seconds, e.g. 42.5 seconds with 2 dumps reports
	/// 62.5; Journey reports the raw time.
	/// </summary>
	public float GetCurrentGameTime() {
		float dump = 0;
		if (((playMode == GamePlayMode.Elimination) || (playMode == GamePlayMode.Race)))
			dump = (GetNumDumps()*10);
		return currentTime+dump;
	}
	
	public bool IsNewBestTime() {
		return bestTimeThisRound;
	}
	
	public bool IsNewBestScore() {
		return bestScoreThisRound;
	}
	
	/// <summary>
	/// Unlimited provisions always pass; otherwise the jar must hold at least what the selected
	/// level needs.
	/// </summary>
	public bool HasProvisions {
		get {
			if (HasUnlimitedProvisions)
				return true;
			return provisionCount.Value >= GameDB.Instance.NeededProvisions;
		}
	}
	
	/// <summary>
	/// The premium build always counts as unlimited. The persisted flag is created on first use and
	/// stored under a secure key.
	/// </summary>
	public bool HasUnlimitedProvisions {
		get { 
			if (ApplicationState.IsPremium) return true;
			if (unlimitedProvisions == null)
				unlimitedProvisions = new SecurePersistentBool("unlimitedprovisions",false);
			return unlimitedProvisions.Value;
		}
		set {
			if (unlimitedProvisions == null)
				unlimitedProvisions = new SecurePersistentBool("unlimitedprovisions",false);
			unlimitedProvisions.Value = value;
			unlimitedProvisions.Flush();
			// Owning unlimited provisions switches ads off, and removing it switches them back on.
			LANNEVEX.Advertising.isEnabled = !unlimitedProvisions.Value;
		}
	}
	
	/// <summary>
	/// Setting clamps to 0..100, flushes, and restarts the regeneration clock, so any change, even
	/// a purchase, restarts the wait for the next provision.
	/// </summary>
	public int TotalProvisions {
		get { return provisionCount.Value; }
		set {
			provisionCount.Value = Mathf.Clamp(value,0,100);
			provisionCount.Flush();
			ResetProvisionTimeCounter();
		}
	}
	
	/// <summary>
	/// Adds one provision per whole minute since the clock was last reset. For example, 150 seconds
	/// gives 2, and because the setter resets the clock, the leftover 30 seconds are not carried
	/// forward.
	/// </summary>
	public void ProcessProvisions() {
		int now = Utils.DateToInt();
		int delta = now - provisionTime.Value;
		delta /= 60;	//Convert seconds to minutes
		if (delta >= 1) {
			TotalProvisions += delta;
		}
	}
	
	public void ResetProvisionTimeCounter() {
		provisionTime.Value = Utils.DateToInt ();
		provisionTime.Flush();
	}
	
	public int CostPerProvision {
		get { return 20; }
	}
	
	/// <summary>
	/// Coins needed to top up to the level's requirement at 20 each, e.g. needing 30 with 10 costs
	/// 400; the result is negative when the jar already holds more than needed.
	/// </summary>
	public int CostToBuyProvisions { 
		get { return (GameDB.Instance.NeededProvisions - provisionCount.Value)*CostPerProvision; }
	}
	
	/// <summary>
	/// Coins to fill the jar to 100, e.g. 60 held costs 800.
	/// </summary>
	public int CostToBuyFullProvisions { 
		get { return (100 - provisionCount.Value)*CostPerProvision; }
	}
		
	/// <summary>
	/// Appends the score as a comma-terminated entry under "&lt;level&gt;_avg", e.g. "120,95,".
	/// Once the list exceeds 500 characters, it is replaced by its average as a single entry.
	/// </summary>
	public void AddAverageScore(int score, string level, GamePlayMode mode, PlayDifficulty dif) {
		string avgKey = level + "_avg";
		string currentScores = PlayerPrefs.GetString(avgKey,string.Empty);
		if (currentScores.Length > 0) {
			currentScores = currentScores + score + ",";
		}
		else {
			currentScores = score + ",";	
		}
		PlayerPrefs.SetString(avgKey,currentScores);
		
		//Compute the average
		if (currentScores.Length > 500) {
			currentScores = ComputeAverageScore(level,mode,dif) + ",";
			PlayerPrefs.SetString(avgKey,currentScores);
		}
	}
	
	/// <summary>
	/// Parses every comma-terminated entry and returns their integer average; an empty list gives
	/// 0. mode and dif do not affect the result.
	/// </summary>
	public int ComputeAverageScore(string level, GamePlayMode mode, PlayDifficulty dif) {
		string avgKey = level + "_avg";
		int avg = 0;
		int numberScores  = 0;

		string currentScores = PlayerPrefs.GetString(avgKey,string.Empty);
		while (currentScores.Length > 0) {
			// Relies on every entry ending with a comma, which AddAverageScore writes.
			string number = currentScores.Substring(0,currentScores.IndexOf(","));
			currentScores = currentScores.Substring(currentScores.IndexOf(",") + 1);
			avg = avg + System.Convert.ToInt32(number);
			numberScores++;
		}
		
		if (numberScores == 0) return 0;
		
		// Integer division truncates, e.g. "120,95," gives 215 / 2 = 107.
		return avg/numberScores;
	}
		
	public void SetBestScore(int score) 
	{
		bestScore = score;
		bestScoreThisRound = true;
	}
	
	public bool IsNewHighScore() 
	{
		return bestScoreThisRound;
	}
	
	public float GetBestTime() 
	{
		return bestTime;
	}
	
	public int GetBestScore() 
	{
		return bestScore;
	}

	public void PlayButtonTouch() 
	{
		// The click plays at three quarters of the effects volume.
		if(buttonClick && IsSoundFXEnabled() == true) {
			AudioSource.PlayClipAtPoint(buttonClick, new Vector3(), GetFXVolume() * 0.75f);
		}
	}
	
	/// <summary>
	/// Records a level name and a due time 0.1 seconds ahead; asking again for the same name keeps
	/// the first due time.
	/// </summary>
	public void DeferredLevelLoad(string name) {
		if (deferredLoadLevel == name)
			return;
		deferredLoadLevel = name;
		deferredLoadTime = Time.realtimeSinceStartup + 0.1f;
	}
	
	string deferredLoadLevel = String.Empty;
	/// <summary>
	/// Starts an asynchronous load, saving the database and the saver first. If a loader object
	/// already exists the call is ignored, and the delay argument is replaced by 1 second.
	/// </summary>
	public static void LoadLevel(string name, float delay = 5f) {
		// Prevents a second load from starting while one is already in progress.
		if (FindObjectOfType(typeof(LoadLevelAsync)) != null)
			return;
		Utils.Log(" Loading level: " + name);
        GameObject go = Utils.InstantiateAsChild ( Instance.loadLevelPrefab, Vector3.zero, Instance.GetParent(), false );
        Utils.Assert(go != null, "Unable to instantiate the level load prefab");
		LoadLevelAsync async = go.GetComponent<LoadLevelAsync>();
		async.BeginLoadLevelAsync(name, 1.0f);	//Override whatever delay is set in unity
		GameDB.Instance.SaveDatabase();
		GameSaver.Instance.Flush();
		// Forces a garbage collection before the new level arrives.
		GC.Collect();
		Utils.Log("Loading " + name);
	}
	
	/// <summary>
	/// True until PreloadAssets finds every audio pool complete.
	/// </summary>
	bool Preloading = true;
	
	//Toggles
	
	
	public bool IsUsingLaserPointer () { return isUsingLaser; }
	public void SetLaserPointerState (bool state) { 
		isUsingLaser = state; 
		PlayerPrefs.SetInt(c_UseLaser, state ? 1 : 0);
	}
	
	public bool IsUsingNextBall () { return isNextBall; }
	public void SetNextBallState (bool state) { 
		isNextBall = state; 
		PlayerPrefs.SetInt(c_ShowNextBall, state ? 1 : 0);
	}
	
	/// <summary>
	/// Always reports false, whatever SetMultiTouchState has stored.
	/// </summary>
	public bool IsTouchScreen () { return false; }
	public void SetMultiTouchState (bool state) 
	{ 
		isUsingTouchScreen = state; 
		PlayerPrefs.SetInt(c_UseTouch, state ? 1 : 0);
	}
	
	/// <summary>
	/// Maps T onto gravity strength between 9.81 and 36; Mathf.Lerp clamps T to 0..1, so T = 0.5
	/// gives about 22.9. The raw T is stored.
	/// </summary>
	public void SetGameSpeed(float T) {
		Physics.gravity = Vector3.down * Mathf.Lerp(9.81f,36.0f,T);
		PlayerPrefs.SetFloat(c_Gravity,T);
		gravity = T;
	}
	
	public float GetGameSpeed() {
		return gravity;
	}
	
	public float GetMusicVolume () { return musicVolume; }
	public void SetMusicVolume (float volume) { 
		musicVolume = volume; 
		PlayerPrefs.SetFloat(c_MusicVolume, musicVolume);
	}
	
	public float GetFXVolume () { return soundFXVolume; }
	public void SetFXVolume (float volume) 
	{ 
		soundFXVolume = volume; 
		PlayerPrefs.SetFloat(c_SoundFXVolume, soundFXVolume);
	}
	
	public bool IsMusicEnabled () { 
			return inGameMusic; 
	}
	
	/// <summary>
	/// Enabling or disabling music also stores the given volume.
	/// </summary>
	public void SetMusicState (bool state, float volume) 
	{ 
		inGameMusic = state; 
		SetMusicVolume(volume);
		PlayerPrefs.SetInt(c_MusicEnabled, state ? 1 : 0);
	}
	
	public bool IsSoundFXEnabled () { return soundFXEnabled; }
	public void SetSoundFXState (bool state, float volume) 
	{ 
		soundFXEnabled = state; 
		SetFXVolume(volume);
		PlayerPrefs.SetInt(c_SoundFXEnabled, state ? 1 : 0);
	}

	// used to enable the OneShotRenderController
	// attached to the MainCamera
	// draws all objects on the specified layer once then
	// disables itself
	public static void EnableOneShotRender(int layer) 
	{
		// grab the OneShotRenderController that our main camera has attached
		OneShotRenderController oneShot = (OneShotRenderController ) Camera.main.GetComponent(typeof(OneShotRenderController));
		if(!oneShot) 
		{
			Utils.LogError("Unable to find OneShotRenderController on main camera");
			return;
		}
		
		// set it enabled
		oneShot.EnableLayer(layer);
	}


	/// <summary>
	/// Plays the countdown clip at the effects volume; nothing plays when sound effects are off.
	/// </summary>
	public void Play1SecondClip() 
	{
		if(!soundFXEnabled)
			return;
		
		AudioSource.PlayClipAtPoint(countDown1Second,new Vector3(0,0,0),Instance.GetFXVolume());
	}
	
	public void Play10SecondClip() 
	{
		if(!soundFXEnabled)
			return;
		
		AudioSource.PlayClipAtPoint(countDown10Second,new Vector3(0,0,0),Instance.GetFXVolume());
	}
	
	public void Play60SecondClip() 
	{
		if(!soundFXEnabled)
			return;
		
		AudioSource.PlayClipAtPoint(countDown60Second,new Vector3(0,0,0),Instance.GetFXVolume());
	}
	
	/// <summary>
	/// Plays the next pooled positive source and advances the ring even when that slot was never
	/// filled, so a half-filled pool plays on only some calls.
	/// </summary>
	public void PlayPositiveAudio() 
	{
		if(!soundFXEnabled)
			return;
		
		if(!positiveAudio) {
			Utils.LogError("No positive Audio Sources available");
			return;
		}
		
		// A slot is empty until PreloadAssets has filled it.
		if (posAudio [nextPosAudio]) {
			posAudio [nextPosAudio].volume = GetFXVolume ();
			posAudio [nextPosAudio].Play ();
		}
		else {
			Utils.LogError("Audio source didn't exist where expected.");
		}
		
		// Wraps after the last slot, e.g. 4 goes back to 0 with five slots.
		++nextPosAudio;
		if (nextPosAudio >= c_MaxPosAudio)
			nextPosAudio = 0;
	}
	
	public void PlayPositiveAudio4() 
	{
		if(!soundFXEnabled)
			return;
		
		if(!positiveAudio4) {
			Utils.LogError("No positive Audio Sources available");
			return;
		}
		Utils.Log("Play Pos 4");
		if (posAudio4 [nextPosAudio4]) {
			posAudio4 [nextPosAudio4].volume = GetFXVolume ();
			posAudio4 [nextPosAudio4].Play ();
		}
		else {
			Utils.LogError("Audio source didn't exist where expected.");
		}
		
		++nextPosAudio4;
		if (nextPosAudio4 >= c_MaxPosAudio)
			nextPosAudio4 = 0;
	}

	public void PlayPositiveAudio5() 
	{
		if(!soundFXEnabled)
			return;
		
		if(!positiveAudio5) {
			Utils.LogError("No positive Audio Sources available");
			return;
		}
		
		if (posAudio5 [nextPosAudio5]) {
			posAudio5 [nextPosAudio5].volume = GetFXVolume ();
			posAudio5 [nextPosAudio5].Play ();
		}
		else {
			Utils.LogError("Audio source didn't exist where expected.");
		}
		
		++nextPosAudio5;
		if (nextPosAudio5 >= c_MaxPosAudio)
			nextPosAudio5 = 0;
	}
	
	public void PlayNegativeAudio() {
		if(!soundFXEnabled)
			return;
		
		// Returns without logging when no negative prefab is assigned, unlike the positive
		// variants.
		if(!negativeAudio)
			return;
		
		if(negAudio[nextNegAudio]) {
			negAudio[nextNegAudio].volume = GetFXVolume();
			negAudio[nextNegAudio].Play();
		}
		++nextNegAudio;
		if(nextNegAudio >= c_MaxNegAudio)
			nextNegAudio = 0;
	}

	/// <summary>
	/// Set when a modal prompt opens; ProcessProvisionWarning and OpenRateApp refuse to show while
	/// it is true.
	/// </summary>
	public bool IsShowingModalDialog {
		get { return showingModalDialog; }
		set { showingModalDialog = value; }
	}
	
	/// <summary>
	/// Chooses what NotifyVideoWatched grants: coins when true, provisions otherwise. It resets to
	/// false after a coin reward.
	/// </summary>
	public bool IsVideoForCoins {
		get;
		set;
	}

    public bool MoveCharacterPieces {
        get
        {
			return moveGamePieces;
        }
        set
        {
			moveGamePieces = value;
        }
    }
	
	/// <summary>
	/// Persists the choice and turns all four auto-rotation directions off when locked, or all back
	/// on when unlocked.
	/// </summary>
	public bool LockOrientation {
		get { return lockOrientation.Value; }
		set { 
			lockOrientation.Value = value; 
			lockOrientation.Flush();
			if (value) {
				Screen.autorotateToLandscapeLeft = false;
				Screen.autorotateToLandscapeRight = false;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;
			}
			else {
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = true;
				Screen.autorotateToPortrait = true;
				Screen.autorotateToPortraitUpsideDown = true;
			}
		}
	}
	
	public bool UseLaserPointer {
		get { return useLaserPointer.Value; }
		set { 
			useLaserPointer.Value = value; 
			useLaserPointer.Flush();
		}
	}
	
	/// <summary>
	/// Reads false until Start has loaded the stored value; setting it before Start fails.
	/// </summary>
	public bool ShowObjectives {
		get {
			if (showObjectives == null)
				return false;
			return showObjectives.Value;
		}
		set {
			showObjectives.Value = value;
			showObjectives.Flush();
		}
	}
	
	/// <summary>
	/// With god mode on, an empty stock reads as 1 so the power-up stays usable. Setting only marks
	/// the database dirty, so the value is saved with the next database save.
	/// </summary>
	public static int PowerupBombs {
		get { return Instance.numBombs.Value == 0 && GameDB.Instance.IsGod ? 1 : Instance.numBombs.Value; }
		set {
			Instance.numBombs.Value = value;
			GameDB.Instance.IsDirty = true;
		}
	}
	
	public static int PowerupWildcards {
		get { return Instance.numWildcards.Value == 0 && GameDB.Instance.IsGod ? 1 : Instance.numWildcards.Value; }
		set { 
			Instance.numWildcards.Value = value;
			GameDB.Instance.IsDirty = true;
		}
	}
	
	/// <summary>
	/// Reads 0 while unlimited time is on, hiding the stock; the stored count is kept.
	/// </summary>
	public static int PowerupHourglass {
		get { 
			if (IsUnlimitedTime.Value)	//I am showing unlimited.  Send back 0
				return 0;
			return Instance.numHourglass.Value == 0 && GameDB.Instance.IsGod ? 1 : Instance.numHourglass.Value; 
		}
		set {
			Instance.numHourglass.Value = value;
			GameDB.Instance.IsDirty = true;
		}
	}
	
	/// <summary>
	/// Exposes the persisted wrapper itself, so callers can read, set and flush it.
	/// </summary>
	public static PersistentBool IsPremium {
		get { return Instance.isPremiumVersion; }
	}
	
	public static PersistentBool IsUnlimitedTime {
		get { return Instance.unlimitedTime; }
	}
	
	/// <summary>
	/// Ceiling for the coin balance; Update derives its pack thresholds from it.
	/// </summary>
	private const int c_MaxCoins = 600000;
	/// <summary>
	/// Returns 0 before Start has created the balance, the cap in god mode, and otherwise the
	/// stored value clamped to 0..600000. Setting clamps the same way and flushes.
	/// </summary>
	public static int Coins {
		get { 
			if (Instance == null || Instance.numCoins == null) return 0;
			
			if (GameDB.Instance.IsGod) return c_MaxCoins;
			return Mathf.Clamp(Instance.numCoins.Value,0,c_MaxCoins);  
		}
		set {
			if (Instance != null && Instance.numCoins != null) {
				Instance.numCoins.Value = 
					Mathf.Clamp(value,0,c_MaxCoins);  
				Instance.numCoins.Flush();
			}
		}
	}
	
	public static int PowerupFire {
		get { return Instance.numFire.Value == 0 && GameDB.Instance.IsGod ? 1 : Instance.numFire.Value; }
		set { 
			Instance.numFire.Value = value;
			GameDB.Instance.IsDirty = true;
		}
	}

	public static int PowerupLightning {
		get { return Instance.numLightning.Value == 0 && GameDB.Instance.IsGod ? 1 : Instance.numLightning.Value; }
		set { 
			Instance.numLightning.Value = value;
			GameDB.Instance.IsDirty = true;
		}
	}
	
	//The static instance of our object
	public static GameState Instance
	{
		// Returns the instance that Awake registered, or null before any GameState has woken.
		get
		{
            if(m_state)
                return m_state;

			return m_state;			
		}
	}

    #region Sample Database

    /// <summary>
    /// Optional asset; Start parses it when it is assigned.
    /// </summary>
    public TextAsset JSONTestFile;

    #endregion
}
