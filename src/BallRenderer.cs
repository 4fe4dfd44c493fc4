using System;
using System.Collections.Generic;
using SCGCL;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The main class for rendering balls, processing matches,
/// tracking statistics, and keeping track of collision data.
/// </summary>
public class BallRenderer : MarbleAtlas 
{
	public float texWidth = 0.25f;
	public float texHeight = 0.25f;
	
	public Material LowResMaterial;
	public GameObject puzzleTrailObject;
	public BallRendererAssistant forwardMarbleLayerRenderer;

	//texture to use on all the balls currently
	private Texture currentMarbleTexture;

	//-1 means no ball chosen
	private const int c_NoBallChosen = -1;
	private const int c_MaxBalls = 250;
    
	private const int c_PreallocBalls = 250;    
	private const int c_MaxBallTypes = 16;       

    //new ball list
    private BallDescriptor[] balls;
    public int[] ballCounter;
    private int[] ballSorter;
    public int usedSize;
    private int lastDroppedBall;
    private float lastBallDrop;

    public GameObject ballObject;

    public bool laserPointer;
    public int laserIndex;
    private int nextBallIndex;
    private GameObject editorBallParent;
    public int numActiveBalls;
    private BallTracker[] ballTracker;
    private BallHeap heap;
    public GameObject colliderDraw;
    private bool okToShowFireTutorial;
    private bool okToShowBombTutorial;
    
    /// <summary>
    /// The different classes of balls.
    /// </summary>
    public enum BallType
    {
		Ball1,
		Ball2,
		Ball3,
		Ball4,
		Ball5,
		Ball6,
		Ball7,
		Ball8,
		Ball9,
		Ball10,
		Ball11,
		Ball12,
		Ball13,
		Ball14,
		Ball15,
		Puzzle,
		Bomb,
		Lightning,
		Fire,
		Hourglass,
		Coins,
		BallDrop,
		Pebble,
		Wildcard,
		None
    };

	private static BallRenderer s_renderer = null;

	/// <summary>
	/// Gets the singleton instance of the Renderer class.
	/// </summary>
	/// <value>
	/// The singleton instance of the Renderer class,
	/// or creates a new instance if one is not present.
	/// </value>
	public static BallRenderer Instance
	{
		get
		{
			// Unity's bool test treats a destroyed instance as missing, so a new lookup follows.
			if (s_renderer)
				return s_renderer;

			s_renderer = (BallRenderer) FindObjectOfType(typeof(BallRenderer));
			// With none in the scene, one is created on a new GameObject. Its Awake runs during
			// AddComponent.
			if (!s_renderer)
			{
				GameObject obj = new GameObject();
				obj.name = "Ball Renderer";
				s_renderer = (BallRenderer) obj.AddComponent(typeof(BallRenderer));
			}
			return s_renderer;
		}
	}
	
	/// <summary>
	/// Determines whether it is ok to show the fire ball tutorial
	/// </summary>
	/// <returns>
	/// true if this instance is ok to show the fire ball tutorial; otherwise, false.
	/// </returns>
	public bool IsOkToShowFireTutorial { get { return okToShowFireTutorial; } }
	
	/// <summary>
	/// Determines whether it is ok to show the bomb ball tutorial
	/// </summary>
	/// <returns>
	/// true if this instance is ok to show the bomb ball tutorial; otherwise, false.
	/// </returns>
	public bool IsOkToShowBombTutorial { get { return okToShowBombTutorial; } }
	
	//- var -------------------------------------------------------------------
	
	/// <summary>
	/// The different states a ball can occupy.  Active is normal; Free balls
	/// are for pooling; particles are for bursting; Frozen balls do not collide;
	/// Locked balls have an extra indicator and are set free when they collide with a puzzle piece.
	/// </summary>
    public enum BallState
    {
		Active,
		Free,
		Particle,
		Frozen,
		Locked,     //one star
		Locked2,    //two star
    };

	private const float subPixel = (1f / 256f);

	private const int c_DefaultLayer = 0;

	private int[] ballMapper = new int[3 * 16];
	
	private float lastHighlightValue = 0f;
	private Database saveGameDB;
	private int spriteCounter;
    private Timers.LerpFloat laserSize = new Timers.LerpFloat(0.3f, 0.7f, 0.5f);

	private float minMarbleSize = 1f;
	private float maxMarbleSize = 1f;
	
    private int[] matchCounter = new int[3 * 10];

	private Timers.LerpFloat highlightEffect = new Timers.LerpFloat(-24f, 24f, 2f);
	private MarbleAtlas.ID marbleHighlightImage = MarbleAtlas.ID.MARBLEHIGHLIGHT96;
	
	//- function --------------------------------------------------------------
	void Awake ()
    {
		// Order matters: the arrays exist before Setup, and SetupMarbleMapper runs after the
		// defaults below so it can overwrite them.
		balls = new BallDescriptor[c_MaxBalls];

		// 32 entries cover every BallType value by index.
		ballCounter = new int[2 * 16];
		ballSorter = new int[2 * 16];

		// 24 trackers: every BallType except None has one, so GetBallTracker(None) is out of
		// range.
		ballTracker = new BallTracker[3 * 8];
		for (int i = 0; i < ballTracker.Length; ++i)
			ballTracker[i] = new BallTracker();

        Advertising.Instance.HideAds();

		// Initial sprite capacity. Update resizes it to the live ball count.
		Setup(c_PreallocBalls, false, false);

		ballMapper[0] = (int) ID.CHERRYBLOSSOM2;
		ballMapper[1] = (int) ID.CORNSTALKS;
		ballMapper[2] = (int) ID.GREENWAVE;
		ballMapper[3] = (int) ID.MAPLELEAF;
		ballMapper[4] = (int) ID.ORANGEJACKOLANTERN;
		ballMapper[5] = (int) ID.SKULL;
		ballMapper[6] = (int) ID.REDYELLOW;
		ballMapper[7] = (int) ID.WHITEPUMPKIN;
		ballMapper[8] = (int) ID.REDWAVE;
		ballMapper[9] = (int) ID.BLUEEGG;
		ballMapper[10] = (int) ID.TOMBSTONE;
		ballMapper[11] = (int) ID.SKULL;
		ballMapper[12] = (int) ID.SCHOOLBOOKS;
		ballMapper[13] = (int) ID.SCHOOLBELL;
		ballMapper[14] = (int) ID.SCGSIGNATURE;

		// Values outside 0..11 keep the defaults set above.
		SetupMarbleMapper(GameDB.Instance.MarbleSet);
		// Outside Journey mode Ball1 always uses this image. It is set after the mapper so it
		// wins.
		if (GameState.Instance.PlayMode != GameState.GamePlayMode.Journey)
		{
			ballMapper[(int) BallType.Ball1] = (int) ID.SCGSIGNATURE;
		}
	}
	
	/// <summary>
	/// Ball1..Ball15 read the current level mapping; special types use fixed images; anything else,
	/// including None, maps to ID.None.
	/// </summary>
	int GetMarbleMap(BallType t)
	{
		switch (t)
		{
			case BallType.Ball1:		return ballMapper[0];
			case BallType.Ball2:		return ballMapper[1];
			case BallType.Ball3:		return ballMapper[2];
			case BallType.Ball4:		return ballMapper[3];
			case BallType.Ball5:		return ballMapper[4];
			case BallType.Ball6:		return ballMapper[5];
			case BallType.Ball7:		return ballMapper[6];
			case BallType.Ball8:		return ballMapper[7];
			case BallType.Ball9:		return ballMapper[8];
			case BallType.Ball10:		return ballMapper[9];
			case BallType.Ball11:		return ballMapper[10];
			case BallType.Ball12:		return ballMapper[11];
			case BallType.Ball13:		return ballMapper[12];
			case BallType.Ball14:		return ballMapper[13];
			case BallType.Ball15:		return ballMapper[14];
			case BallType.Puzzle:		return ((int) ID.BLUEEGG);
			case BallType.Hourglass:	return ((int) ID.GREENGRANITE);
			case BallType.Coins:		return ((int) ID.BLUEEGG);
			case BallType.Bomb:			return ((int) ID.BLUEEGG);
			case BallType.Lightning:	return ((int) ID.GREENGRANITE);
			case BallType.Fire:			return ((int) ID.BLUESTEEL);
			case BallType.Pebble:		return ((int) ID.PEBBLE);
			case BallType.Wildcard:		return ((int) ID.TWIRL);
			case BallType.BallDrop:		return ((int) ID.BLUESTEEL);
			default:					return ((int) ID.None);
		}
	}
	
	public void SetupMarbleMapper(int level)
	{
		switch (level)
		{
			case 0:
				ballMapper[0] = (int) ID.CORNSTALKS;
				ballMapper[1] = (int) ID.BLACKCAT;
				ballMapper[2] = (int) ID.WHITEPUMPKIN;
				ballMapper[3] = (int) ID.APPLES;
				ballMapper[4] = (int) ID.BATS;
				ballMapper[5] = (int) ID.SCARECROW;
				ballMapper[6] = (int) ID.MAPLELEAF;
				
				ballMapper[7] =  (int) ID.BLUESTEEL;
				ballMapper[8] =  (int) ID.BLUESTEEL;
				ballMapper[9] =  (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 1:				
				ballMapper[0] = (int) ID.BLACKCAT;
				ballMapper[1] = (int) ID.JACKOLANTERN2;
				ballMapper[2] = (int) ID.CORN;
				ballMapper[3] = (int) ID.WHITEPUMPKIN;
				ballMapper[4] = (int) ID.COFFEEPOT;
				ballMapper[5] = (int) ID.HARVEST;
				ballMapper[6] = (int) ID.SCARECROW;
				
				ballMapper[7] = (int) ID.ORANGEPUMPKIN;
				ballMapper[8] = (int) ID.REDWAVE;
				ballMapper[9] = (int) ID.BLUEEGG;
				ballMapper[10] = (int) ID.REDWAVE;
				
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 2:				
				ballMapper[0] = (int) ID.ANVIL;
				ballMapper[1] = (int) ID.APPLES;
				ballMapper[2] = (int) ID.JACKOLANTERN2;
				ballMapper[3] = (int) ID.WHITEPUMPKIN;
				ballMapper[4] = (int) ID.SCHOOLBELL;
				ballMapper[5] = (int) ID.CROW;
				ballMapper[6] = (int) ID.GREENAPPLE;
				ballMapper[7] = (int) ID.CORNSTALKS;
				
				ballMapper[8] = (int) ID.REDWAVE;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 3:				
				ballMapper[0] = (int) ID.ORANGEJACKOLANTERN;
				ballMapper[1] = (int) ID.SCHOOLBELL;
				ballMapper[2] = (int) ID.APPLES;
				ballMapper[3] = (int) ID.BATS;
				ballMapper[4] = (int) ID.MAPLELEAF;
				ballMapper[5] = (int) ID.ANVIL;
				ballMapper[6] = (int) ID.SPIDER;
				ballMapper[7] = (int) ID.GREENAPPLE;
				
				ballMapper[8] = (int) ID.WHITEPUMPKIN;
				ballMapper[9] =  (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 4:				
				ballMapper[0] = (int) ID.SCHOOLBOOKS;
				ballMapper[1] = (int) ID.CORN;
				ballMapper[2] = (int) ID.SPIDER;
				ballMapper[3] = (int) ID.BATS;
				ballMapper[4] = (int) ID.GREENAPPLE;
				ballMapper[5] = (int) ID.APPLES;
				ballMapper[6] = (int) ID.TOMBSTONE;
				
				ballMapper[7] =  (int) ID.CHERRIES;
				ballMapper[8] =  (int) ID.BLUESTEEL;
				ballMapper[9] =  (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 5:				
				ballMapper[0] = (int) ID.REDAPPLE;
				ballMapper[1] = (int) ID.CORN;
				ballMapper[2] = (int) ID.WHITEPUMPKIN;
				ballMapper[3] = (int) ID.HARVEST;
				ballMapper[4] = (int) ID.COFFEEPOT;
				ballMapper[5] = (int) ID.HORSE;
				ballMapper[6] = (int) ID.SCHOOLBOOKS;
				
				ballMapper[7] = (int) ID.JACKOLANTERN2;
				ballMapper[8] = (int) ID.BLUESTEEL;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 6:				
				ballMapper[0] = (int) ID.SCARECROW;
				ballMapper[1] = (int) ID.CROW;
				ballMapper[2] = (int) ID.CORN;
				ballMapper[3] = (int) ID.HARVEST;
				ballMapper[4] = (int) ID.REDAPPLE;
				ballMapper[5] = (int) ID.ORANGEJACKOLANTERN;
				ballMapper[6] = (int) ID.BATS;
				
				ballMapper[7] = (int) ID.CHURCH;
				ballMapper[8] = (int) ID.BLUESTEEL;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 7:				
				ballMapper[0] = (int) ID.SKULL;
				ballMapper[1] = (int) ID.FOGGYTREE;
				ballMapper[2] = (int) ID.TOMBSTONE;
				ballMapper[3] = (int) ID.HARVEST;
				ballMapper[4] = (int) ID.JACKOLANTERN2;
				ballMapper[5] = (int) ID.CROW;
				ballMapper[6] = (int) ID.MAPLELEAF;
				
				ballMapper[7] = (int) ID.WHITEPUMPKIN;
				ballMapper[8] = (int) ID.SPIDER;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 8:				
				ballMapper[0] = (int) ID.SKULL;
				ballMapper[1] = (int) ID.ICHABOD;
				ballMapper[2] = (int) ID.MAPLELEAF;
				ballMapper[3] = (int) ID.LEAVES;
				ballMapper[4] = (int) ID.FOGGYTREE;
				ballMapper[5] = (int) ID.OWL;
				ballMapper[6] = (int) ID.JACKOLANTERN2;
				
				ballMapper[7] = (int) ID.REDAPPLE;
				ballMapper[8] = (int) ID.REDWAVE;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 9:				
				ballMapper[0] = (int) ID.COFFEEPOT;
				ballMapper[1] = (int) ID.APPLES;
				ballMapper[2] = (int) ID.BATS;
				ballMapper[3] = (int) ID.BLACKCAT;
				ballMapper[4] = (int) ID.MAPLELEAF;
				ballMapper[5] = (int) ID.SPIDER;
				ballMapper[6] = (int) ID.CHERRIES;
				
				ballMapper[7] = (int) ID.HORSE;
				ballMapper[8] = (int) ID.LEAVES;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 10:				
				ballMapper[0] = (int) ID.SKULL;
				ballMapper[1] = (int) ID.TOMBSTONE;
				ballMapper[2] = (int) ID.MAPLELEAF;
				ballMapper[3] = (int) ID.BLACKCAT;
				ballMapper[4] = (int) ID.BATS;
				ballMapper[5] = (int) ID.LEAVES;
				ballMapper[6] = (int) ID.REDYELLOW;
				
				ballMapper[7] = (int) ID.SCARECROW;
				ballMapper[8] = (int) ID.REDWAVE;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			case 11:				
				ballMapper[0] = (int) ID.MAPLELEAF;
				ballMapper[1] = (int) ID.SKULL;
				ballMapper[2] = (int) ID.TOMBSTONE;
				ballMapper[3] = (int) ID.OWL;
				ballMapper[4] = (int) ID.BATS;
				ballMapper[5] = (int) ID.LEAVES;
				
				ballMapper[6] = (int) ID.REDAPPLE;
				ballMapper[7] = (int) ID.JACKOLANTERN2;
				ballMapper[8] = (int) ID.WHITEPUMPKIN;
				ballMapper[9] = (int) ID.BLUESTEEL;
				ballMapper[10] = (int) ID.BLUESTEEL;
				ballMapper[11] = (int) ID.BLUESTEEL;
				ballMapper[12] = (int) ID.BLUESTEEL;
				ballMapper[13] = (int) ID.BLUESTEEL;
				ballMapper[14] = (int) ID.BLUESTEEL;
				break;
				
			default:
				break;
		}

		// Only slots 0..8 are checked; later slots may repeat. IDs must stay below 100 to index
		// this array. A duplicate is logged, not rejected.
		bool[] found = new bool[100];
		for (int i = 0; i < 9; ++i)
		{
			int j = ballMapper[i];

			if (found[j])
				Utils.LogError("Ball mapper contains duplicate " + ((ID) ballMapper[i]).ToString() + " on level " + level);

			found[j] = true;
		}
	}
        	
	/// <summary>
	/// Gets the internal ball tracker for a ball type.
	/// </summary>
	/// <param name="t">
	/// The name of the ball type.
	/// </param>
	/// <returns>
	/// The internal tracker for the specified ball type.
	/// </returns>
	public BallTracker GetBallTracker(BallType t)
	{
		return ballTracker[(int) t];
	}
	
	void OnLevelWasLoaded(int level)
	{
	}

	void Start()
	{
		Application.targetFrameRate = 300;

		minMarbleSize = GameDB.Instance.MinMarbleSize;
		maxMarbleSize = GameDB.Instance.MaxMarbleSize;
		
		// The grouping parent exists only in the editor. Elsewhere the heap gets null.
		if (Application.isEditor && (!editorBallParent) )
		{
			editorBallParent = new GameObject();
			if (editorBallParent)
				editorBallParent.name = "Ball Parent Object";
		}

		heap = new BallHeap();
		heap.ballObject = ballObject;
		heap.editorBallParent = editorBallParent;
		// 250 entries. AllocateBall returns null once all are in use.
		heap.InitializeHeap(c_MaxBalls);		//max number of balls

		OnLevelWasLoaded(0);
	}
		
	private void HideBall(BallDescriptor ball)
	{
		// A ball on this layer is drawn by the forward renderer in AddBall.
		ball.gameObject.layer = (int)Layer.ParticleFx;
		ball.gameObject.GetComponent<Rigidbody>().useGravity = false;
		ball.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		// Each ball is parked at its own spot, 5 units apart by index, before deactivation.
		ball.gameObject.transform.position = new Vector3(ball.BallIndex*5.0f, 75.0f, 100f);

		if (ball.IsActive)
			ball.gameObject.name = "Hidden (active) Ball " + ball.BallIndex;
		else
		ball.gameObject.name = "Hidden Ball " + ball.BallIndex;
		ball.gameObject.SetActive(false);
	}
	
	private void ShowBall(BallDescriptor ball, Vector3 vPos)
	{
		ball.gameObject.GetComponent<Rigidbody>().useGravity = true;
		ball.gameObject.transform.position = vPos;
		ball.gameObject.SetActive(true);
        ball.gameObject.layer = c_DefaultLayer;
	}
	
	/// <summary>
	/// Determines whether the specified ball type is a valid ball.
	/// </summary>
	/// <param name="ballType">
	/// The name of a ball type.
	/// </param>
	/// <returns>
	/// true if the specified ball type is valid; otherwise, false.
	/// </returns>
	public bool IsBallTypeValid(BallType ballType)
	{
        // Valid means within the first GetNumBallTypes values of BallType.
        return ballType >= 0 && ballType < (BallType) GameState.Instance.GetNumBallTypes();
	}

	/// <summary>
	/// Gets the ball type of the specified index.
	/// </summary>
	/// <param name="index">
	/// Index of a ball type.
	/// </param>
	/// <returns>
	/// The ball type for the specified index.
	/// </returns>
	public BallType GetBallType(int index)
	{
        return heap.UsedBallList[index].BallType;
	}
	
	/// <summary>
	/// Gets the ball descriptor.
	/// </summary>
	/// <param name="index">
	/// The index of the ball descriptor to get.
	/// </param>
	/// <returns>
	/// The ball.
	/// </returns>
	public BallDescriptor GetBallByIndex(int index)
	{
		return heap.UsedBallList[index];
	}

	/// <summary>
	/// Determines whether the specified ball is active ball.  This is
	/// used to determine whether this is a special ball that needs extra
	/// handling, such as a cannon ball of some type.
	/// </summary>
	/// <param name="ballType">
	/// The name of the according ball type.
	/// </param>
	/// <returns>
	/// true if the specified ball is an active ball; otherwise, false.
	/// </returns>
	public bool IsActiveBall(BallType ballType)
	{
		// True for every type except Ball1..Ball15 and None.
		return ((ballType == BallType.Puzzle) ||
				(ballType == BallType.Bomb) ||
				(ballType == BallType.Hourglass) ||
				(ballType == BallType.Lightning) ||
				(ballType == BallType.BallDrop) ||
				(ballType == BallType.Fire) ||
				(ballType == BallType.Coins) ||
				(ballType == BallType.Pebble) ||
				(ballType == BallType.Wildcard));
	}
	
	/// <summary>
	/// Determines whether the specified ball is a special non-puzzle ball.
	/// </summary>
	/// <param name="ballType">
	/// The name of the according ball type.
	/// </param>
	/// <returns>
	/// true if the specified ball type is a special non-puzzle piece; otherwise, false.
	/// </returns>
	public bool IsSpecialNonPuzzle(BallType ballType)
	{
		return (ballType != BallType.Puzzle && IsActiveBall(ballType));
	}

	/// <summary>
	/// Allocates a new ball and inserts it into the list of balls.
	/// </summary>
	/// <param name="ballType">
	/// The name of the ball type to allocate.
	/// </param>
	/// <param name="vPos">
	/// The position of the new ball.
	/// </param>
	/// <param name="state">
	/// The state of the new ball.
	/// </param>
	/// <returns>
	/// A reference to the newly allocated ball.
	/// </returns>
	public BallDescriptor AllocateBall (BallType ballType, Vector3 vPos, BallState state)
    {
        // Returns null without a ball prefab, or when all c_MaxBalls heap entries are in use.
        // Callers must check.
        if (!ballObject)
        {
            return null;
        }

		// Special types always start Active, whatever state was asked for.
		if (IsActiveBall(ballType))
			state = BallState.Active;

        BallDescriptor ball = heap.Alloc();
		if (ball == null)
		{
			Utils.LogError("Failed to create a new ball");
			return null;
		}

		ball.State = state;
		ball.BallType = ballType;
        ball.AtlasID = (ID) GetMarbleMap(ballType);
		ball.Rotation = 0;
		ball.Alpha = 1f;
		ball.Direction = Vector3.zero;
		ball.gameObject.layer = c_DefaultLayer;
		ball.gameObject.transform.position = vPos;
		ball.SnapshotAndCachePosition();

		if (Application.isEditor)
		    ball.gameObject.name = "Ball " + ballType + " ( " + ball.BallIndex + " )";

        ballTracker[(int) ballType].TrackBall(ball);
		EffectRenderer.Instance.BeginTrackSpecialMarbles(ball);
        // Random.Range on floats includes both ends. Sizes 0.8 to 1.2 give a radius of 1.0 to 1.4
        // after the 0.2 added below; Pebble and Wildcard always end at 1.2.
        ball.Radius = UnityEngine.Random.Range(minMarbleSize, maxMarbleSize);

		if (ball.BallType == BallType.Pebble || ball.BallType == BallType.Wildcard)
			ball.Radius = 1f;

		//makes it look better.
		ball.Radius += 0.2f;

		// Mass equals radius, so larger marbles are heavier.
		ball.GetComponent<Rigidbody>().mass = ball.Radius;
		ShowBall(ball, vPos);
		// Counted only on success. FreeBall decrements it.
		ballCounter[(int)ballType]++;
		return ball;
	}

	/// <summary>
	/// Frees a ball with a fade particle effect.
	/// </summary>
	/// <param name="ball">
	/// The ball to free.
	/// </param>
	/// <param name="dir">
	/// The direction the particle effect should go.
	/// </param>
	public void FreeBallFade(BallDescriptor ball, Vector3 dir)
	{
		if (ball == null)
			return;

		// Only the tracker for the ball's own type is released here. The counter, effect tracking
		// and return to the heap wait for FreeBall when the fade ends in AddBall.
		ballTracker[(int)ball.BallType].ReleaseTrack(ball);

		ball.State = BallState.Particle;
		ball.Direction = dir;
		ball.gameObject.layer = (int)Layer.ParticleFx;
		HideBall(ball);
	}

	/// <summary>
	/// Frees a ball.
	/// </summary>
	/// <param name="ball">
	/// The ball to free.
	/// </param>
	public void FreeBall (BallDescriptor ball)
	{
        // A second free of the same ball returns here, so ballCounter and the heap change only
        // once per ball.
        if (ball.State == BallState.Free)
            return;

		EffectRenderer.Instance.StopTrackingMarble(ball);

        ball.gameObject.layer = (int)Layer.ParticleFx;

	    ball.State = BallState.Free;
		ball.Rotation = 0;

        // A wildcard is released from every tracker, not only the Wildcard one.
        if (ball.BallType == BallType.Wildcard)
        {
            foreach (var tracker in ballTracker)
                tracker.ReleaseTrack(ball);
        }
        else
        {
            ballTracker[(int)ball.BallType].ReleaseTrack(ball);
        }

        // Pairs with the increment in AllocateBall. A ball handed to FreeBallFade still counts
        // here, and in GetBallToDrop, until its fade ends.
        ballCounter[(int)ball.BallType]--;

		HideBall(ball);
		heap.Free(ball);
	}

	/// <summary>
	/// Initiates the marble highlight effect over the game board.
	/// </summary>
	public void AddMarbleHighlight()
	{
		highlightEffect.StartTimer();
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.Wind, 0.2f, AudioManager.AudioPriority.High);
	}
	
	/// <summary>
	/// Renders the marble highlight as a bubble particle on each ball the sweep has passed.
	/// </summary>
	/// <param name="ball">
	/// Ball.
	/// </param>
	private void RenderAnimatedMarbleHighlightCallback(BallDescriptor ball)
	{
		// Only balls whose x lies between last frame's sweep position and the current one get a
		// bubble, so each ball gets a single bubble as the sweep passes.
		if ( (ball.Position.x < lastHighlightValue) || 
				ball.Position.x > highlightEffect.Position)
			return;

		EffectRenderer.Instance.AddParticle(ball.Position, Vector3.zero, ball.MeshScale, EffectRenderer.ParticleType.Bubble);
	}

	private void AnimateMarbleHighlight()
	{
		// Stopping resets the sweep start to 0 for the next run.
		if (!highlightEffect.IsTimerRunning || highlightEffect.IsDone || DropController.Instance.IsGameOver())
		{
			highlightEffect.StopTimer();
			lastHighlightValue = 0;
			return;
		}

		heap.EnumerateUsedBalls(RenderAnimatedMarbleHighlightCallback);
		lastHighlightValue = highlightEffect.Position;
	}

	/// <summary>
	/// Gets the world position of a ball given in local coordinates of the current game area.
	/// </summary>
	/// <param name="ball">
	/// The ball.
	/// </param>
	/// <returns>
	/// The world position of the ball.
	/// </returns>
	public Vector3 BallWorldPosition (BallDescriptor ball)
	{
		return gameObject.transform.TransformPoint(ball.Position);
	}

	/// <summary>
	/// Handles one completed match held in the tracker's collision list. Nothing happens below
	/// three balls. Rewards for the whole match (power wheel, missions, inventory pieces, emitter
	/// drops, score) apply once per match; per-ball effects run inside the loop.
	/// </summary>
	private void ProcessCollisionList(BallTracker tracker)
	{
		if (tracker.NumCollisions < 3)
			return;

		//keep track of how many times we've matched 3.
		int index = (int)(tracker.CollisionList[0].BallType);
		// Counts matches by the type of the first ball. The 30 entries cover every BallType value.
		// This class never resets the count, so from the 50th match of a type on, every such match
		// sets the multiplier to 0 before the increment at the end.
		matchCounter[index]++;

		//if we've matched 3 the same amount of times, kill the multiplier
		if (matchCounter[index] >= 50)
			LevelState.Instance.ScoreMultiplier = 0;
			
		//On 4 or 5 fills the power wheel.
		bool wheelIncreased = false;
		if (tracker.NumCollisions >= 4)
		{
			// One wheel step per ball beyond three: 4 balls give 1 step, 5 give 2, 6 give 3.
			int n = tracker.NumCollisions - 3;
			
			while (n > 0)
			{
				LevelState.Instance.IncrPowerWheel();
				n--;
				wheelIncreased = true;
			}

			if (!tracker.CollisionList[0].IsPuzzle && LevelState.Instance.IsGameStarted)
			{
				// Only exact sizes 4 and 5 are counted, so a match of 6 or more advances neither
				// set of missions.
				if (tracker.NumCollisions == 4)
				{
					BRAVONORMissions.Match4.ProgressCount++;
					BRAVONORMissions.Match410.ProgressCount++;
					BRAVONORMissions.Match420.ProgressCount++;
				}

				if (tracker.NumCollisions == 5)
				{
					BRAVONORMissions.Match5.ProgressCount++;
					BRAVONORMissions.Match53.ProgressCount++;
					BRAVONORMissions.Match56.ProgressCount++;
				}
			}
		}
			
		EffectRenderer.ChingEffect chingEffect = EffectRenderer.ChingEffect.None;
		int addScore = 0;
		Vector3 chingPos = Vector3.zero;	
		int chingCount = 0;
			
		// Inventory counters change once per match, however many bombs it holds. The same holds
		// for the three blocks below.
		if (tracker.CollisionList[0].BallType == BallType.Bomb) {
			GameState.PowerupBombs++;
            GameDB.Instance.NumBombPieces--;
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MatchBomb);
		}
			
		if (tracker.CollisionList[0].BallType == BallType.Fire) {
			GameState.PowerupFire++;
            GameDB.Instance.NumFirePieces--;
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MatchFire);
		}

		if (tracker.CollisionList[0].BallType == BallType.Hourglass) {
			GameState.PowerupHourglass++;
            GameDB.Instance.NumHourglassPieces--;
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MatchHourglass);
		}

		if (tracker.CollisionList[0].BallType == BallType.Lightning) {
			GameState.PowerupLightning++;
            GameDB.Instance.NumLightningPieces--;
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MatchLightning);
		}

		if (tracker.CollisionList[0].BallType == BallType.BallDrop)
		{
			BallEmitter[] emitters = (BallEmitter[]) FindObjectsOfType(typeof(BallEmitter));
			foreach (BallEmitter e in emitters)
				e.BeginNewDrop(e.GetNumBalls / 2);//<- random amount, but usually 6.
		}
		
		//int set to 0 here, and incremented in each ball match tracking test so that the visual/audio effects
		//are only triggered three times, and not for each return.
		int pulseCounter = 0;
		for (int i = 0; i < tracker.NumCollisions; ++i) // and < X for pulse power meter
		{
			BallDescriptor ball = tracker.CollisionList[i];
			
			//need to decide if needs bursting
			if (ball.BallType == BallType.Puzzle)
			{
				// pulseCounter is shared by all special types, so one match shows at most three
				// pulse effects in total.
				if (pulseCounter >= 3)
					continue;

				pulseCounter++;

				Utils.Assert(true, "The puzzle was unexpectedly null");
				Utils.Assert(ball.gameObject != null, "The game object was unexpectedly null");
				Utils.Assert(PuzzleMgr.Instance != null, "The puzzle manager was unexpectedly null");

				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.Puzzle,
				                                       BallWorldPosition(ball),
				                                       PuzzleMgr.Instance.CurrentPieceLocation);
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MatchPuzzle, 1f, AudioManager.AudioPriority.High);

				// Only the third puzzle ball finishes the piece, so the piece is finished once per
				// match even when four or five puzzle balls matched.
				if (pulseCounter == 3)
				{
					BRAVONORTutorials.Instance.tutorialConnectPuzzles.IsCompleted = true;
					PuzzleMgr.Instance.FinishPiece();
					BRAVONORMissions.ConnectPuzzles.ProgressCount++;
					BRAVONORMissions.ConnectPuzzles2.ProgressCount++;
				}
			}
			else if (ball.BallType == BallType.Bomb)
			{
				if (pulseCounter >= 3)
					continue;

				pulseCounter++;

				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerUp,
						BallWorldPosition(ball),
						PowerArea.Instance.BombPosition);
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.AddInventory, 1f, AudioManager.AudioPriority.High);
			}
			else if (ball.BallType == BallType.Hourglass)
			{
				if (pulseCounter >= 3)
					continue;
					
				pulseCounter++;
				
				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerUp, 
						BallWorldPosition(ball), 
						PowerArea.Instance.HourglassPosition);
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.AddInventory, 1f, AudioManager.AudioPriority.High);
			}
			else if (ball.BallType == BallType.Fire)
			{
				if (pulseCounter >= 3)
					continue;
					
				pulseCounter++;
					
				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerUp, 
						BallWorldPosition(ball), 
						PowerArea.Instance.FirePosition);
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.AddInventory, 1f, AudioManager.AudioPriority.High);
			}
			else if (ball.BallType == BallType.Lightning)
			{
				if (pulseCounter >= 3)
					continue;
					
				pulseCounter++;
					
				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerUp, 
						BallWorldPosition(ball), 
						PowerArea.Instance.LightningPosition);
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.AddInventory, 1f, AudioManager.AudioPriority.High);
			}
			else if (wheelIncreased)
			{
				EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerWheelFill, 
						BallWorldPosition(ball), 
						PowerArea.Instance.PowerWheelPosition);
			}
			
			if (ball.State == BallState.Active)
			{
				EffectRenderer.Instance.BeginExplosion(ball.Position, 20, EffectRenderer.ParticleType.Explode3);
			}
			
			//only free if active
			if (ball.State == BallState.Active)
			{
				// Default drift for the fading ball. A wheel fill or a power-up slot overrides it
				// so the particle flies toward that target.
				Vector3 particleMoveDir = Vector3.down * 10;

				if (wheelIncreased)
					particleMoveDir = PowerArea.Instance.PowerWheelPosition - BallWorldPosition(ball);

				if (ball.IsPowerUp)
				{
					if (ball.BallType == BallType.Bomb)
						particleMoveDir = PowerArea.Instance.BombPosition - BallWorldPosition(ball);

					if (ball.BallType == BallType.Fire)
						particleMoveDir = PowerArea.Instance.FirePosition - BallWorldPosition(ball);

					if (ball.BallType == BallType.Hourglass)
						particleMoveDir = PowerArea.Instance.HourglassPosition - BallWorldPosition(ball);

					if (ball.BallType == BallType.Lightning)
						particleMoveDir = PowerArea.Instance.LightningPosition - BallWorldPosition(ball);
				}

				// Read before FreeBallFade, which moves the game object to its hidden parking
				// spot.
				chingPos += ball.transform.position;
				++chingCount;
				FreeBallFade(ball, particleMoveDir);
				
				if (chingEffect == EffectRenderer.ChingEffect.None)
					chingEffect = EffectRenderer.ChingEffect.Normal;
			}
				
			// This runs after the freeing step, so a frozen or locked ball switched to Active here
			// stays on the board for this match and can only be freed by a later one.
			if (ball.IsFrozen || ball.State == BallState.Locked)
			{
				// Normal becomes Unfreeze only when a plain ball was freed earlier in the list. A
				// match made only of frozen balls leaves the effect at None and scores nothing.
				if (chingEffect == EffectRenderer.ChingEffect.Normal)
					chingEffect = EffectRenderer.ChingEffect.Unfreeze;
				if (ball.IsLocked)
					chingEffect = EffectRenderer.ChingEffect.Unlock;

				if (ball.IsFrozen)
				{
					Statistics.Instance.Incr("Thawed", 1);
					BRAVONORMissions.Match3Frozen5.Incr();
					BRAVONORMissions.Match3Frozen10.Incr();
					BRAVONORMissions.Match3Frozen15.Incr();
					BRAVONORMissions.Match3Frozen20.Incr();
					LevelState.Instance.ThawCount++;
				}
				
				if (ball.IsLocked)
				{
					Statistics.Instance.Incr("Unlocked", 1);
					BRAVONORMissions.Match3Locks5.Incr();
					BRAVONORMissions.Match3Locks10.Incr();
					BRAVONORMissions.Match3Locks15.Incr();
					BRAVONORMissions.Match3Locks20.Incr();
					LevelState.Instance.UnlockCount++;
				}

				ball.State = BallState.Active;
			}
				
			// Checked after the block above, so a two-lock ball loses one lock per match. A ball
			// that was Locked at the start of this pass is Active by now and never reaches this
			// block.
			if (ball.State == BallState.Locked2)
			{
				Statistics.Instance.Incr("Unlocked", 1);
				BRAVONORMissions.Match3Locks5.Incr();
				BRAVONORMissions.Match3Locks10.Incr();
				BRAVONORMissions.Match3Locks15.Incr();
				BRAVONORMissions.Match3Locks20.Incr();
				ball.State = BallState.Locked;
				chingEffect = EffectRenderer.ChingEffect.Unlock;
				LevelState.Instance.UnlockCount++;
			}
		}
		
		if (chingEffect != EffectRenderer.ChingEffect.None)
		{
			// Averages the positions of the freed balls. Max guards the divide when only an unlock
			// set the effect and chingCount is still 0.
			chingPos /= Mathf.Max(chingCount, 1);
			chingPos.z = -15;
			
			// Score is 100 per ball, so a match of 4 gives 400.
			addScore = 100 * tracker.NumCollisions;
			EffectRenderer.Instance.CreateScoreChing(chingEffect, chingPos, addScore);
			LevelState.Instance.ScoreMultiplier++;
			
			// Cascade missions advance on every scoring match once the multiplier has passed 2.
			if (LevelState.Instance.IsGameStarted && LevelState.Instance.ScoreMultiplier > 2)
			{
				BRAVONORMissions.Cascade3.Incr();
				BRAVONORMissions.Cascade4.Incr();
				BRAVONORMissions.Cascade5.Incr();
				BRAVONORMissions.Cascade10.Incr();
				BRAVONORMissions.Cascade15.Incr();
			}
		}
	}
	
	public void SetNextBallIndex(int index)
	{
		nextBallIndex = index;
	}

	/// <summary>
	/// Renders a single ball and adds it to the graphics processing.
	/// </summary>
	/// <param name="ball">
	/// The ball to render.
	/// </param>
	/// <param name="pos">
	/// The position to draw the ball at.
	/// </param>
	/// <param name="rotation">
	/// The rotation of the ball sprite.
	/// </param>
	/// <param name="alpha">
	/// The alpha of the ball.
	/// </param>
	public void AddBall (BallDescriptor ball, Vector3 pos, float rotation, float alpha)
	{
		if (ball.gameObject.layer == (int)Layer.ParticleFx)
		{
			forwardMarbleLayerRenderer.DrawSpriteRotated(ball.AtlasID, pos, ball.MeshScale, rotation);
		}
		else
		{
			DrawSpriteRotated(ball.AtlasID, pos, ball.MeshScale, rotation);
		}

		pos.z -= 0.1f;
	}
	
	/// <summary>
	/// Update calls this twice per frame over all used balls. With particles false it draws every
	/// non-particle ball; with true it advances and draws only fading particles.
	/// </summary>
	private void AddBall(BallDescriptor ball, bool particles)
    {
        float size = ball.MeshScale;
		
        if (ball.State == BallState.Particle)
        {
            if (!particles)
                return;

            // Alpha falls by 1 per second and the drawn size shrinks with it, so a fade starting
            // at 1 ends after about 0.9 s. Rotation advances a quarter turn per second.
            ball.Alpha -= Time.deltaTime * 1.0f;
			ball.Position += ball.Direction * Time.deltaTime;
			ball.Rotation += Mathf.PI * Time.deltaTime * 0.5f;
			size = ball.MeshScale * ball.Alpha;

            if (ball.Alpha <= 0.1f)
            {
                // The ball is freed but still drawn once this frame, so it is moved up to y = 1000
                // first.
                ball.Position = Vector3.up * 1000f;//do not render
                ball.Alpha = 0.0f;
                FreeBall(ball);//free the ball back to the ball pool.
            }
        }
        else
        {
			if (particles)
                return;
        }
		
		Vector3 pos = ball.Position;
		if (ball.gameObject.layer == (int)Layer.ParticleFx)
		{
			forwardMarbleLayerRenderer.DrawSpriteRotated(ball.AtlasID, pos, size, ball.Rotation);
		}
		else
		{
			DrawSpriteRotated(ball.AtlasID, pos, size, ball.Rotation);
		}
		// Overlay sprites are drawn 0.1 closer on z than the ball sprite.
		pos.z -= 0.1f;
		
		switch (ball.State)
        {
            case BallState.Frozen:
			    DrawSpriteRotated(MarbleAtlas.ID.ICE, pos, size, Mathf.PI);
				// These flags are cleared in Update just before drawing, so they are true only if
				// such a ball was drawn this frame.
				okToShowFireTutorial = true;
                break;
            case BallState.Locked:
			    DrawSpriteRotated(MarbleAtlas.ID.LOCK, pos, size, Mathf.PI);
				okToShowBombTutorial = true;
                break;
            case BallState.Locked2:
			    DrawSpriteRotated(MarbleAtlas.ID.LOCK2, pos, size, Mathf.PI);
				okToShowBombTutorial = true;
                break;
			default:
				if (ball.BallType != BallType.Pebble)
				{
					if (ball.gameObject.layer == (int)Layer.ParticleFx)
					{
						forwardMarbleLayerRenderer.DrawSpriteRotated(marbleHighlightImage, pos, size, Mathf.PI);
					}
					else
					{
						DrawSpriteRotated(marbleHighlightImage, pos, size, Mathf.PI);
					}
				}
				break;
        }
    }
	
	/// <summary>
	/// Gets the type of the ball to drop.
	/// </summary>
	/// <returns>
	/// The ball to drop.
	/// </returns>
	public BallType GetBallToDrop ()
    {
        //random first pass
        for (int i=0; i < 4*8; i++)
        {
            // Only indices 0..15 are drawn, which are Ball1 through Ball15 and Puzzle. A type with
            // no balls left, or the type dropped last time, is rejected. Up to 32 tries.
            int idx = Random.Range(0, c_MaxBallTypes);
            if (ballCounter[idx] == 0)
                continue;

            if (idx == lastDroppedBall)
                continue;

            lastDroppedBall = idx;
            return (BallType)idx;
        }

        //rejected random pass, try 2nd pass
        for (int i=0; i < c_MaxBallTypes; i++)
        {
            // Fallback: rank type indices by ball count, largest first, and pick among the more
            // common ones.
            ballSorter[i] = i;
        }

        //reverse sort
        for (int i=0; i < 15; i++)
        {
            // Swap sort over 16 entries. i stops at 15 because the last slot has nothing after it
            // to compare.
            for (int j = i+1; j < c_MaxBallTypes; j++)
            {
                if (ballCounter[ballSorter[i]] < ballCounter[ballSorter[j]])
                {
                    int temp = ballSorter[i];
                    ballSorter[i] = ballSorter[j];
                    ballSorter[j] = temp;
                }
            }
        }

        int maxBall = 0;
        for (int i=0; i< c_MaxBallTypes; i++)
        {
            // After the sort every rank with a nonzero count comes first, so maxBall is the last
            // rank still holding balls and every rank before it has balls.
            if (ballCounter[ballSorter[i]] > 0)
                maxBall = i;
        }

        // Keeps roughly the top 80 percent of ranks. maxBall 9 gives upperBound 7, so ranks 0..6
        // are drawn, since the int Range excludes its upper value. Below 4 the bound is maxBall
        // itself: maxBall 3 gives ranks 0..2, and maxBall 0 always gives rank 0.
        int upperBound = (int)(0.8f * maxBall);
        if (upperBound < 4)
            upperBound = maxBall;

        for (int i=0; i < 20; i++)
        {
            int idx = Random.Range(0, upperBound);
            int bidx = ballSorter[idx];
            if (bidx == lastDroppedBall)
                continue;

            lastDroppedBall = bidx;
            return (BallType)bidx;
        }

        //if anything else doesn't work let's grab the highest ball count
        for (int i=0; i < c_MaxBallTypes; i++)
        {
            // Takes the lowest-numbered type that has balls, and clears lastDroppedBall so the
            // next call may pick any type.
            if (ballCounter[i] > 0)
            {
                lastDroppedBall = c_NoBallChosen;
                return (BallType)i;
            }   
        }

        //absolutely nothing found, falling back on ball1
        return BallType.Ball1;
	}
	
	/// <summary>
	/// Gets all descriptors for active standard balls and active special balls.
	/// </summary>
	/// <returns>
	/// The standard ball and special active ball list.
	/// </returns>
	public BallDescriptor[] GetAllActiveBalls ()
    {
		List<BallDescriptor> allBalls = new List<BallDescriptor>();

		for (int i = 0; i < ballTracker.Length; ++i)
		{
			if (ballTracker[i] == null)
				continue;

			for (int j = 0; j < ballTracker[i].ActiveList.Length; ++j)
			{
				if (ballTracker[i].ActiveList[j] == null)
					continue;

				// Frozen and locked balls are included; only Free and fading balls are skipped. A
				// new array is built on each call.
				if (ballTracker[i].ActiveList[j].State == BallState.Free || 
					ballTracker[i].ActiveList[j].State == BallState.Particle)
					continue;

				allBalls.Add(ballTracker[i].ActiveList[j]);
			}
		}

        return allBalls.ToArray();
	}
	
	/// <summary>
	/// Gets the list of ball descriptors of a certain type.
	/// </summary>
	/// <param name="ballType">
	/// The name of the ball type to get descriptors for.
	/// </param>
	/// <returns>
	/// The list of ball descriptors corresponding to the specified ball type.
	/// </returns>
	public BallDescriptor[] GetAllBallsOfType (BallType ballType)
    {
		return ballTracker[(int) ballType].ActiveList;
	}
	
	public BallDescriptor[] GetAllUsedBalls()
	{
		return heap.UsedBallList;
	}

	/// <summary>
	/// Gets the number of active balls of a certain type.
	/// </summary>
	/// <param name="ballType">
	/// The name of the ball type to look for.
	/// </param>
	/// <returns>
	/// The number of active balls of the specified ball type.
	/// </returns>
	public int GetNumBallsOfType (BallType ballType)
    {
        return ballCounter[(int)ballType];
    }
	
	/// <summary>
	/// Gets the number of powerup balls of all types.
	/// </summary>
	/// <returns>
	/// The number of powerup balls of all types.
	/// </returns>
	public int GetNumPowerups ()
    {
        return ballCounter[(int)BallType.Bomb] + ballCounter[(int) BallType.Fire] + ballCounter[(int) BallType.Lightning] + ballCounter[(int) BallType.Hourglass];
    }
	
	/// <summary>
	/// Gets the type of the powerup.  This is used for medal mission and achievement purposes.
	/// </summary>
	/// <returns>
	/// The powerup ball type.
	/// </returns>
	public BallType GetPowerupType()
	{
		// Priority when several exist: Bomb, Fire, Lightning, Hourglass.
		if (ballCounter[(int)BallType.Bomb] > 0)
			return BallType.Bomb;
		else if (ballCounter[(int)BallType.Fire] > 0)
			return BallType.Fire;
		else if (ballCounter[(int)BallType.Lightning] > 0)
			return BallType.Lightning;
		else if (ballCounter[(int)BallType.Hourglass] > 0)
			return BallType.Hourglass;
			
		return BallType.None;
	}

	/// <summary>
	/// Gets the number of standard blue marbles.
	/// </summary>
	/// <returns>
	/// The number of standard balls.
	/// </returns>
	public int GetNumStandardBalls()
	{
		int sum = 0;
		// Ball1 through Ball15, indices 0..14.
		for (int i = 0; i <= (int) BallType.Ball15; ++i)
			sum += ballCounter[i];

		return sum;
	}
	
	/// <summary>
	/// Gets the number of balls currently in use.
	/// </summary>
	/// <returns>
	/// The number of balls in use.
	/// </returns>
	public int GetNumActiveBalls()
	{
		return heap.GetNumUsedBalls();
	}
	
	public void EnumActiveBalls(BallHeap.EnumBalls c)
	{
		heap.EnumerateUsedBalls(c);
	}

	/// <summary>
	/// Sets the laser pointer effect on or off.  This is a special graphical effect on certain levels.
	/// </summary>
	/// <param name="state">
	/// The state of the laser pointer, on (true) or off (false).
	/// </param>
	/// <param name="ballIndex">
	/// The index of the ball we are aiming at.
	/// </param>
	public void SetLaserPointer(bool state, int ballIndex)
	{
        // Ignored entirely when the level does not use a laser pointer.
        if (!GameState.Instance.UseLaserPointer)
            return;

		// Missions count only the off-to-on switch, which also stops the size timer. Any other
		// call restarts the ping-pong pulse if it is not running.
		if (!laserPointer && state)
		{
			BRAVONORMissions.Laser5Times.Incr();
			BRAVONORMissions.Laser10Times.Incr();
			BRAVONORMissions.Laser20Times.Incr();
			laserSize.StopTimer();
		}
		else if (!laserSize.IsTimerRunning)
		{
			laserSize.StartTimer();
			laserSize.SetTimerDirection(Timers.TimeDirection.LoopPingPong);
		}
			
		laserPointer = state;
		laserIndex = ballIndex;
	}
	
	//- shaders ---------------------------------------------------------------
	private void BuildLaser ()
    {
		if (!laserPointer || !GameState.Instance.UseLaserPointer)
			return;

        if (DropController.Instance.dropBall == null)
            return;

	    Vector3 pos = DropController.Instance.dropBall.Position;
        Vector3 origin = new Vector3(pos.x, pos.y, pos.z);

		// The raycast mask covers only the default layer, so hidden balls on ParticleFx are never
		// hit.
		RaycastHit hit;
		//a lot faster than a spherecast in this capacity
		if (!Physics.Raycast(origin, Vector3.down, out hit, float.PositiveInfinity, 1 << c_DefaultLayer))
		{
			Utils.LogError("Laser cast from " + pos + " didn't hit anything. How is that possible? ");
			return;
		}

        Vector3[] coords = new Vector3[2];
		coords[0].x = pos.x;
		coords[0].y = pos.y;
		coords[0].z = 0x01;

		coords[1].x = pos.x;
        // The beam ends 0.2 past the hit point.
        coords[1].y = pos.y - hit.distance - 0.2f;
        coords[1].z = 0x01;

		Rect c = GetAtlasRect(ID.LASER);
		DrawLineSegment(coords[0], coords[1], laserSize.Position, ref c);
	}

	private void RenderMarbleCallback(BallDescriptor ball)
	{
		AddBall(ball, false);
	}
	
	private void RenderMarbleParticleCallback(BallDescriptor ball)
	{
		AddBall (ball, true);
	}
	
	private void SaveMarbles(BallDescriptor ball)
	{
		if (saveGameDB == null)
				return;
			
		Database bdb = saveGameDB.CreateSubDB(ball.gameObject.name);
		Vector3 ballpos = ball.gameObject.transform.position;
		bdb.SetFloatValue("X", ballpos.x);
		bdb.SetFloatValue("Y", ballpos.y);
		bdb.SetIntValue("ballType", (int)ball.BallType);
	}
	
	void Update ()
	{
		// The forward layer draws balls on the ParticleFx layer. It stays hidden while any
		// TutorialNotification exists.
		if (FindObjectOfType<TutorialNotification>() != null)
		{
			forwardMarbleLayerRenderer.gameObject.SetActive(false);
		}
		else
		{
			forwardMarbleLayerRenderer.gameObject.SetActive(true);
		}
		//int base that the heigth of the screen will fit to
		int height = Mathf.Max(Screen.width, Screen.height);

		// Uses the longer screen side, so orientation does not matter. 1136 x 640 gives 1136 and
		// the 96 image; 2048 x 1536 gives 128.
		if (height >= 1200)
			marbleHighlightImage = MarbleAtlas.ID.MARBLEHIGHLIGHT128;
		else if (height < 1024)
			marbleHighlightImage = MarbleAtlas.ID.MARBLEHIGHLIGHT64;
		else
			marbleHighlightImage = MarbleAtlas.ID.MARBLEHIGHLIGHT96;

		if (!DropController.Instance.IsGameOver())
		{
			for (int i = 0; i < ballTracker.Length; ++i)
			{
				// Only trackers marked dirty are searched. The flag is cleared before the match is
				// processed.
				if (ballTracker[i].IsCollisionsDirty)
				{
					int collisions = 0;

					// The wildcard tracker is searched against each standard type and Pebble in
					// enum order. The first search with 3 or more hits wins and stops the loop.
					if (i == (int)BallType.Wildcard)
					{
						for (int j = 0; j < ballTracker.Length; ++j)
						{
							switch ((BallType)j)
							{
								case BallType.Ball1:
								case BallType.Ball2:
								case BallType.Ball3:
								case BallType.Ball4:
								case BallType.Ball5:
								case BallType.Ball6:
								case BallType.Ball7:
								case BallType.Ball8:
								case BallType.Ball9:
								case BallType.Ball10:
								case BallType.Ball11:
								case BallType.Ball12:
								case BallType.Ball13:
								case BallType.Ball14:
								case BallType.Ball15:
								case BallType.Pebble:
									collisions = ballTracker[i].DoSearch(ballTracker[j]);
									break;
							}

							if (collisions >= 3)
							{
								BRAVONORMissions.UseWildcard.Incr();
								Statistics.Instance.Incr("WildUsed", 1);
								break;
							}
						}
					}
					else
					{

						collisions = ballTracker[i].DoSearch(null);
					}

					ballTracker[i].IsCollisionsDirty = false;

					// Sound and statistics by size: 3, 4, 5, and anything above 5 counted as
					// Match6.
					if (collisions >= 3)
					{
						ProcessCollisionList(ballTracker[i]);
						
						LevelState.Instance.IncrMatchCounter();
						if (collisions == 3)
						{
							GameAudio.PlaySoundEffect(GameAudio.SoundEffect.Match3, 1.0f, AudioManager.AudioPriority.Normal);
							Statistics.Instance.Incr("Match3", 1);
						}
						else if (collisions == 4)
						{
							GameAudio.PlaySoundEffect(GameAudio.SoundEffect.Match4, 1.0f, AudioManager.AudioPriority.High);
							Match4.Instance.Count++;

							Statistics.Instance.Incr("Match4", 1);
						}
						else
						{
							GameAudio.PlaySoundEffect(GameAudio.SoundEffect.Match5, 1.0f, AudioManager.AudioPriority.High);
							Match5.Instance.Count++;

							if (collisions == 5)
								Statistics.Instance.Incr("Match5", 1);
							else
								Statistics.Instance.Incr("Match6", 1);
						}
					}
				}
			}
		}
			
		AnimateMarbleHighlight();
		
		int totalBalls = GetNumActiveBalls();
		if (colliderDraw)
		{
			// Reserves 20 sprites for the collider drawing below.
			totalBalls += 20;
		}
		
		//if we don't have enough sprites, add more.
		if (Mathf.Abs(totalBalls - spriteCounter) > 20 || totalBalls > spriteCounter)
		{
			// Resizes when the need exceeds capacity or falls more than 20 below it. 100 balls
			// give spriteCounter 105 and 210 sprites; that buffer shrinks again once fewer than 85
			// are needed.
			spriteCounter = totalBalls + 5;
			Setup((int) (spriteCounter * 2.0f), false, false);
		}

		// Sprite lists are rebuilt every frame, so clearing must come before the laser and ball
		// passes add to them.
		ClearSprites();
		forwardMarbleLayerRenderer.ClearSprites();
		BuildLaser();
		// Reset before the ball pass, which sets them again.
		okToShowBombTutorial = false;
		okToShowFireTutorial = false;

		// Non-particle balls first, then fading particles.
		heap.EnumerateUsedBalls(RenderMarbleCallback);
		heap.EnumerateUsedBalls(RenderMarbleParticleCallback);

        if (colliderDraw)
        {
        	int numChildren = colliderDraw.transform.GetChildCount();
			for(int i = 0; i < numChildren; ++i)
			{
				GameObject child = colliderDraw.transform.GetChild(i).gameObject;
				Vector3 childPos = child.transform.position;
				
	            float radianAngle;
	            Vector3 axis;
	            
	            float sizeX = 1.0f;
	            float sizeY = 0.5f;
	            BoxCollider childCollider = child.GetComponent<BoxCollider>();
	            if(childCollider != null)
	            {
		            sizeX = childCollider.extents.x;
		            sizeY = childCollider.extents.y;
	            }
	            
	            colliderDraw.transform.GetChild(i).rotation.ToAngleAxis(out radianAngle, out axis);
	            radianAngle = 0;

	            DrawSpriteRotated(MarbleAtlas.ID.LASER, childPos, 0.5f, Mathf.Deg2Rad * radianAngle);
			}
        }
	}
}
