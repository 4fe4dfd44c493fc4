/*
 * Runs the player's marble-drop loop. Each Update checks for the end of the game, drives tutorial
 * popups, and turns a raycast on playField (or the Horizontal axis) into a drop column x. It then
 * refills the ballList queue from BallRenderer, prunes queued balls whose type has left the jar,
 * and lays the queue out with the head ball hovering over the jar. A mouse release or Space drops
 * that head ball. IsGameOver decides the outcome: puzzle levels are won when no puzzle balls
 * remain, freestyle when every active ball is queued, and both are lost when time runs out.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SCGCL;


public class DropController : MonoBehaviour
{

    public int numBalls = 10;
    /// <summary>
    /// The playField texture's u coordinate 0..1 maps linearly onto -playAreaWidth..playAreaWidth,
    /// and x is clamped to that range every frame.
    /// </summary>
    public float playAreaWidth = 15; // Reel out jar width
    public GameObject ballObj;
    public GameObject explosion;
    public BallDescriptor dropBall;
    public GameObject nextDropPos;
    public GameObject InGameMenu;
    public GameObject InGameMenuPremium;
    public GameObject CurrentInGameMenu;
    public GameObject PauseGameDialog;
    public GameObject gameStartPrefab;// Prefab for banner.
    public GameObject gameStartIconPrefab;// Prefab for icon showing p
    public GameObject gameStartIconNoObjectives;
    public GameObject sandyBannerPrefab;
    public GameObject playField;
    public GameObject levelCompletedText;
    public GameObject timeNotify;
    public GameObject tutorialPrefab;

    private bool dismissTimeWarning = false;
    private bool canShowTimeWarning = true;

    private GameObject currentPauseGame;
    public GameObject scoresheetPrefab;
    /// <summary>
    /// Pressed state from the previous frame. A drop fires on the frame it changes from pressed to
    /// not pressed.
    /// </summary>
    private bool lastMouseState;
    /// <summary>
    /// Current drop column in world units. Mouse hits and the Horizontal axis move it.
    /// </summary>
    public float x;

    /// <summary>
    /// Fixed height at which the head ball hovers over the jar and from which it is released.
    /// </summary>
    public float y = 3;
    /// <summary>
    /// Set to float.MaxValue on every playField hit, so the comparison in Update always copies the
    /// mouse column into x. Without a hit it still equals vPos.x, so x, including any joystick
    /// movement, is kept.
    /// </summary>
    public float lastMouseX;

    private Vector3 vPos = Vector3.zero;

    public int nextBallsToShow = 1;
    Timers.Interval nextBallInterval = new Timers.Interval(0.45f);
    Timers.Interval showTip = new Timers.Interval(3.0f);
    /// <summary>
    /// Restarted at the start of the game and on every drop. The loss for running out of standard
    /// balls waits until it has elapsed.
    /// </summary>
    Timers.Interval checkGameDone = new Timers.Interval(8.0f);
    /// <summary>
    /// Capacity of the queue, counting the ball held over the jar. Start overwrites it with 2, 3 or
    /// 6 depending on the mode.
    /// </summary>
    int maxBallListSize = 6;
    public BallRenderer ballRenderer;
    BallRenderer.BallType nextBallType;
    BallRenderer.BallType currentBallType = BallRenderer.BallType.None;
    // How fast the jar animates horizontally.
    public float animateOverJarSpeed = 1.0f;
    public float animateInBallChute = 1.5f;
    /// <summary>
    /// timeSinceLevelLoad of the last drop. Refills wait 0.25 s after it, and a mouse-release drop
    /// waits 0.5 s.
    /// </summary>
    float dropTime = 0;

    /// <summary>
    /// When it elapses, a marble highlight is added and the interval is re-armed with a random 7 to
    /// 12 seconds.
    /// </summary>
    Timers.Interval highlightInterval = new Timers.Interval(7.0f);
    /// <summary>
    /// Time the current mouse press began. The laser pointer appears once the press has lasted
    /// longer than 0.75 s scaled by timeScale.
    /// </summary>
    float laserHold = 0.0f;

    Vector3 vDropPosition;

    public GameObject winGameElimination; // Object to release when you win game
    public GameObject winGameRace;
    public GameObject loseGameRace;
    public GameObject timeUpLosePrefab;
    public GameObject gameCenterObject;

    /// <summary>
    /// A dropped ball is moved from c_NextBallLayer back to this layer.
    /// </summary>
    const int c_DefaultLayer = 0;
    const int c_LayerMaskBackground = 0x100; // mask for the background which stops layser - reel in jar bacground
    /// <summary>
    /// Layer given to queued balls, and to every active ball once a puzzle level is won.
    /// </summary>
    public const int c_NextBallLayer = 9;
    /// <summary>
    /// Target for the head ball, rebuilt each Update from x and y.
    /// </summary>
    Vector3 vOverJarPosition = Vector3.zero;
    /// <summary>
    /// Orientation seen on the previous frame. A change makes AnimateMarblesToPositions place the
    /// queue directly instead of easing it.
    /// </summary>
    bool lastLandscape;

    public TextMesh debugMesh;
    bool gameOver = false;
    /// <summary>
    /// Once the head ball has reached vOverJarPosition, it is placed there directly each frame. Any
    /// change of head clears the flag so the new head eases in.
    /// </summary>
    bool snapToMouse = false;
    public bool simulateWin = false;
    bool started = false;
    float gameOverTime = 0;

    PersistentInt lowTimeCounter;
    GameObject tutorialObject = null;
    /// <summary>
    /// Gates tutorial popups, marble highlights and all drop input through verifiedInput.
    /// </summary>
    bool isOkToStartGame = false;

    bool testGod = false;
    /// <summary>
    /// Node wrapper that lets a BallDescriptor sit in the intrusive List.
    /// </summary>
    class BallList : List.Element
    {
        public BallDescriptor ball;
    }

    /// <summary>
    /// Queue of upcoming balls. The head is the ball held over the jar and dropped next; the rest
    /// line up in the chute.
    /// </summary>
    public List ballList = new List();

    public bool IsOkToStartGame
    {
        get { return isOkToStartGame; }
        set { isOkToStartGame = value; }
    }

    /// <summary>
    /// Before the first start, setting this begins a new LevelState game and stores the value in
    /// started. Every set, whatever the value, restarts checkGameDone.
    /// </summary>
    public bool IsGameRunning
    {
        get { return started && !gameOver; }
        set
        {
            if (!started)
            {
                LevelState.Instance.BeginNewGame();
                started = value;
            }
            checkGameDone.StartTimer();

        }
    }

    public GameObject PlayingField
    {
        get { return playField; }
        set { playField = value; }
    }

    void Awake()
    {
        // Instance returns whichever controller ran Awake last, and is null before any has.
        s_Controller = this;
    }

    static DropController s_Controller;
    public static DropController Instance
    {
        get { return s_Controller; }
    }

    #region Logic functions
    /// <summary>
    /// Resets JarRestore, then tells every BallEmitter found in the scene to start dropping.
    /// </summary>
    void StartDropping()
    {
        JarRestore.Instance.Reset();
        BallEmitter[] emitters = (BallEmitter[])FindObjectsOfType(typeof(BallEmitter));
        foreach (BallEmitter em in emitters)
        {
            em.StartDropping();
        }
    }



    /// <summary>
    /// With objectives shown, spawns the objectives icon instead of scheduling StartDropping.
    /// Otherwise StartDropping runs as a level event 2 seconds later.
    /// </summary>
    void CreateStartBanner()
    {

        if (GameState.Instance.ShowObjectives)
        {
            Utils.InstantiateAsChild(gameStartIconPrefab, Vector3.zero, GameState.Instance.GetParent());
        }
        else
        {
            TimedEventDispatcher.AddLevelEvent(2.0f, StartDropping);
        }
    }

    void Start()
    {
        Utils.SetObjectActive(levelCompletedText, false);
        lastLandscape = Utils.IsLandscape;
        Utils.SetGUICamera(null);
        lowTimeCounter = new PersistentInt("Auriga", 0);

        ballRenderer = (BallRenderer)FindObjectOfType(typeof(BallRenderer));

        // Two slots in puzzle levels (held ball plus one waiting), three in freestyle and six in
        // freestyle race.
        maxBallListSize = 2;

        if (GameDB.Instance.IsFreeStylePlay)
        {
            maxBallListSize = 3;

            if (GameState.Instance.PlayMode == GameState.GamePlayMode.Race)
                maxBallListSize = 6;
        }

        GameState.Instance.ResetScore();

        highlightInterval.StartTimer();

        // Position where to drop from.
        if (nextDropPos)
            vDropPosition = nextDropPos.transform.position;
        else
            vDropPosition = new Vector3(15.0f, -10.0f, 0.0f); // Default!

        vDropPosition.z = 3;

        // The game timer stays stopped at zero until the first drop starts it, so waiting before
        // the first drop is not counted.
        GameState.Instance.GameTimer.StopTimer();
        GameState.Instance.GameTimer.Reset(false);

        CreateStartBanner();

    }

    public bool IsBallNextOrDrop(BallDescriptor ball)
    {
        bool value = false;

        // Linear scan that cancels the enumeration on the first match.
        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;

                    if (l.ball == ball)
                    {
                        value = true;
                        ballList.CancelEnumeration();
                    }
                }
            }
        );

        return value;
    }

    /// <summary>
    /// First returns the first active ball, in index order, that is a power-up. Failing that, it
    /// makes up to 100 random picks and accepts the first non-null, non-puzzle ball that is not
    /// queued. It returns null if every pick fails.
    /// </summary>
    public BallDescriptor GetPowerWheelZapBall()
    {
        int numActive = BallRenderer.Instance.GetNumActiveBalls();

        for (int i = 0; i < numActive; i++)
        {
            BallDescriptor b = ballRenderer.GetBallByIndex(i);

            if (b.IsPowerUp)
            {
                return b;
            }
        }

        // Try a few times to get a ball that's not
        // powered.
        for (int i = 0; i < 100; i++)
        {
            // The integer overload excludes the upper bound, so picks fall in 0..numActive-1.
            int ballIndex = UnityEngine.Random.Range(0, numActive);
            BallDescriptor ball = ballRenderer.GetBallByIndex(ballIndex);

            if (ball == null)
            {
                Utils.Log("ball: " + ballIndex + " is null");
            }
            else if (!ball.gameObject.active)
            {
                // An inactive ball is only logged here; the test below does not reject it.
                Utils.Log("Zap ball returned a ball that was inactive: " + ball.gameObject.name);
            }

            if (ball != null &&
                !ball.IsPuzzle &&
                !IsBallNextOrDrop(ball))
            {
                return ball;
            }
        }

        return null;
    }

    public void LoadInGameMenu()
    {
        // The reference is kept so CloseInGameMenu can destroy the menu; while it exists, Update
        // ignores drop input.
        CurrentInGameMenu = Utils.InstantiateAsChild(
            InGameMenu, Vector3.zero, GameState.Instance.GetParent()
        );
    }

    public void CloseInGameMenu()
    {
        if (CurrentInGameMenu)
            GameObject.DestroyObject(CurrentInGameMenu);

        // Restores normal time in case the menu paused it.
        Time.timeScale = 1;
    }

    public void SelectWildcard()
    {
        // Show mouse ball.
        BallList b = new BallList();
        // The wildcard is spawned at the current drop ball's position and inserted at the head. It
        // becomes the held ball and, with snapToMouse set, jumps straight over the jar.
        b.ball = BallRenderer.Instance.AllocateBall(BallRenderer.BallType.Wildcard, dropBall.Position, BallRenderer.BallState.Active);
        b.ball.IsFullSize = false;
        b.ball.gameObject.layer = c_NextBallLayer;

        ballList.InsertHead(b);

        snapToMouse = true;
	    BRAVONORTutorials.Instance.tutorialUseMulti.IsCompleted = true;
    }

    void ChooseNextBall()
    {
        // Nothing is queued after game over, or in the first second after load before the game has
        // started.
        if (gameOver ||
            (!LevelState.Instance.IsGameStarted && Time.timeSinceLevelLoad < 1.0f))
        {
            return;
        }

        // Remove balls from the list that are no longer active.
        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;

                    // Only one inactive ball is removed per call because the enumeration is
                    // cancelled after the removal. Any others go on later frames.
                    if (!l.ball.IsActive)
                    {
                        ballList.Remove(e);
                        snapToMouse = false;
                        // Make sure the callback does not continue,
                        // because we regenerate a list.
                        ballList.CancelEnumeration();
                    }
                }
            }
        );

        // Example: with a drop at 10.0 s, no ball is added at 10.2 s (delta 0.2), but one is at
        // 10.3 s if the queue has room.
        float delta = Time.timeSinceLevelLoad - dropTime;

        if (ballList.Count < maxBallListSize &&
            delta > 0.25f)
        {
            nextBallType = ballRenderer.GetBallToDrop();

            Vector3 vNextPos = nextDropPos.transform.position;

            // A new ball starts 10 units beyond the chute, left in landscape and up in portrait,
            // and AnimateMarblesToPositions slides it in.
            if (Utils.IsLandscape)
                vNextPos.x -= 10; // Start off screen.
            else
                vNextPos.y += 10;

            // If the renderer offers a type it does not accept, nothing is queued this frame and
            // the next frame tries again.
            if (ballRenderer.IsBallTypeValid(nextBallType))
            {
                BallList b = new BallList();

                b.ball = ballRenderer.AllocateBall(nextBallType, vNextPos, BallRenderer.BallState.Active);
                b.ball.gameObject.layer = c_NextBallLayer;
                b.ball.IsFullSize = true;

                ballList.InsertTail(b);
                
                GameAudio.PlaySoundEffect(GameAudio.SoundEffect.NextMarbleSlide, 0.5f);
            }
        }
    }

    /// <summary>
    /// Moves the head behind the second entry so the two front balls trade places, e.g. [A,B,C]
    /// becomes [B,A,C]. Fewer than two balls leaves the queue untouched.
    /// </summary>
    public void SwapMarbles()
    {
        if (ballList.Count < 2)
            return;

        BallList b = ballList.GetHead() as BallList;

        b.ball.IsFullSize = false;

        ballList.Remove(b);
        ballList.InsertAfter(ballList.GetHead(), b);

        snapToMouse = false;
        
        GameAudio.PlaySoundEffect(GameAudio.SoundEffect.SwapMarbles, 1);
    }

    public int NumberOfBallsInJar
    {
        // Queued balls were allocated as active, so they are subtracted. Example: 12 active with 2
        // queued gives 10 in the jar.
        get { return ballRenderer.GetNumActiveBalls() - ballList.Count; }
    }

    public int NumberOfBallsInList
    {
        get { return ballList.Count; }
    }

    public bool IsBallOkToZap(BallDescriptor ball)
    {
        // Scans the whole list with no early exit and returns false if the ball is queued.
        bool value = true;

        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;

                    if (l.ball == ball)
                    {
                        value = false;
                    }
                }

            }
        );

        return value;
    }
    /// <summary>
    /// Counts queued balls per type, indexed by the BallType value. It then removes a queued
    /// non-wildcard ball whose type has no instances left outside the queue. Example: 2 red balls
    /// active, both queued, gives 2 - 2 = 0, so one red is freed. Only one ball goes per call
    /// because the enumeration is cancelled.
    /// </summary>
    void ValidateBalls()
    {
        int[] countList = new int[24];

        for (int i = 0; i < countList.Length; i++)
        {
            countList[i] = 0;
        }

        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;

                    countList[(int)l.ball.BallType]++;
                }
            }
        );

        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;

                    if (l.ball.BallType != BallRenderer.BallType.Wildcard &&
                        ballRenderer.GetNumBallsOfType(l.ball.BallType) -
                        countList[(int)l.ball.BallType] == 0)
                    {
                        // The bubble burst is only shown during a running game; freeing and
                        // removal happen either way.
                        if (!gameOver && LevelState.Instance.IsGameStarted)
                        {
                            EffectRenderer.Instance.BeginExplosion(
                                l.ball.Position, 10, EffectRenderer.ParticleType.Bubble);
                        }

                        ballRenderer.FreeBall(l.ball);
                        ballList.Remove(e);
                        snapToMouse = false;
                        ballList.CancelEnumeration();
                    }
                }
            }
        );
    }

    /// <summary>
    /// Places the head ball, at small size, over the jar and lines the rest up at full size along
    /// the chute from nextDropPos. On an orientation switch the chute balls are set in place
    /// directly, starting 10 units further out, instead of easing.
    /// </summary>
    void AnimateMarblesToPositions(bool orientationSwitch)
    {
        int index = 0;
        Vector3 vNextPos = nextDropPos.transform.position;

        if (orientationSwitch)
        {
            if (Utils.IsLandscape)
                vNextPos.x -= 10; // Start off screen.
            else
                vNextPos.y += 10;
        }


        ballList.EnumerateWithCallback(
            delegate(List.Element e)
            {
                if (e is BallList)
                {
                    BallList l = e as BallList;
                    // Velocity is zeroed every frame so physics does not carry queued balls away
                    // from their slots.
                    l.ball.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

                    if (index == 0)
                    {
                        l.ball.IsFullSize = false;

                        if (snapToMouse)
                        {
                            l.ball.gameObject.transform.position = vOverJarPosition;
                        }
                        else
                        {
                            l.ball.gameObject.transform.position =
                                Utils.AnimateToPoint(l.ball.Position, vOverJarPosition, animateOverJarSpeed);
                        }

                        // Once the head reaches its target it keeps tracking the pointer without
                        // easing until snapToMouse is cleared.
                        if (l.ball.gameObject.transform.position == vOverJarPosition)
                        {
                            snapToMouse = true;
                        }
                    }
                    else
                    {
                        l.ball.IsFullSize = true;

                        // Spacing: the second ball sits at the chute start. Each later ball first
                        // steps by MeshScale - 0.3 and then by the previous ball's Radius.
                        // Example, landscape with start x = 5 and radius 0.5: the second ball is
                        // at 5, the third at 5 - 0.5 - (1.0 - 0.3) = 3.8 for MeshScale 1.0.
                        if (index > 1)
                        {
                            if (Utils.IsLandscape)
                                vNextPos.x -= l.ball.MeshScale - 0.3f; // scale!
                            else
                                vNextPos.y += l.ball.MeshScale - 0.3f;
                        }

                        if (!orientationSwitch)
                        {
                            l.ball.gameObject.transform.position =
                                Utils.AnimateToPoint(l.ball.Position, vNextPos, animateInBallChute);
                        }
                        else
                        {
                            l.ball.gameObject.transform.position = vNextPos;
                        }

                        if (Utils.IsLandscape)
                            vNextPos.x -= l.ball.Radius;
                        else
                            vNextPos.y += l.ball.Radius;
                    }

                    index++;
                }
            }
        );
    }

    void InvalidateAllActiveBalls(BallDescriptor ball)
    {
        // Callback for EnumActiveBalls on a puzzle win. It moves every active ball onto
        // c_NextBallLayer.
        ball.gameObject.layer = c_NextBallLayer;
    }

    void LoadScoresheet(object obj)
    {
        // Timed-event callback that ignores its argument and spawns the scoresheet at z -15 under
        // the GameState parent.
        Vector3 pos = Vector3.zero;
        pos.z = -15.0f;

        Utils.InstantiateAsChild(scoresheetPrefab, pos, GameState.Instance.GetParent());
    }

    public bool IsGameOver()
    {
        // Returns false before the LevelState game has started and true from the moment gameOver
        // is set. Time expiry is tested before any win, so a level that runs out of time on the
        // same frame is lost.
        if ( !LevelState.Instance.IsGameStarted )
            return false;
        
        if (gameOver)
        {
            return true;
        }

        if (LevelState.Instance.GameTimeRemaining <= 0)
        {
            LevelState.Instance.EndTheGame( false );
            
            Utils.InstantiateAsChild( timeUpLosePrefab, Vector3.zero, GameState.Instance.GetParent());
            GameState.Instance.ResetProvisionTimeCounter();
            gameOver = true;
          
            return true;
        }

        if (!GameDB.Instance.IsFreeStylePlay)
        {
            bool forceWin = false;

            // Editor-only shortcuts: Ctrl+G toggles god mode and holding Ctrl+W forces a win.
            if (Application.isEditor)
            {
                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.G))
                {
                    GameDB.Instance.IsGod = !GameDB.Instance.IsGod;
                    UnityEngine.Debug.Log("God mode: " + GameDB.Instance.IsGod);
                }

                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.W))
                {
                    forceWin = true;
                    UnityEngine.Debug.Log("Force win!");
                }

                testGod = false;
            }

            // Puzzle levels are won once no puzzle balls remain. The scoresheet loads 5 seconds
            // later.
            if (ballRenderer.GetNumBallsOfType(BallRenderer.BallType.Puzzle) == 0 ||
                forceWin)
            {
                ballRenderer.EnumActiveBalls(new BallHeap.EnumBalls(InvalidateAllActiveBalls));
                GameState.Instance.ResetProvisionTimeCounter();
                GameDB.Instance.LevelCompleted = true;
                LevelState.Instance.EndTheGame(true);

                gameOver = true;
                gameOverTime = Time.timeSinceLevelLoad;

                Statistics.Instance.Incr("Games", 1);
                Statistics.Instance.Incr("TimePlayed", (int)LevelState.Instance.GameTime);
                LevelState.Instance.AddTimedEvent(5.0f, LoadScoresheet);

                BRAVONORMissions.Play5Games.Incr();
                BRAVONORMissions.Play10Games.Incr();

                // Missions depend on balls left in the jar. Example: with 7 left,
                // LeaveAtLeast1InJar and LeaveAtLeast5InJar advance but LeaveAtLeast10InJar does
                // not.
                if (NumberOfBallsInJar == 0)
                {
                    BRAVONORMissions.LastDrop.ProgressCount++;
                }
                else
                {
                    BRAVONORMissions.LeaveAtLeast1InJar.ProgressCount++;

                    Utils.Log("There are " + NumberOfBallsInJar + " in the jar");

                    if (NumberOfBallsInJar >= 5)
                    {
                        BRAVONORMissions.LeaveAtLeast5InJar.ProgressCount++;
                    }

                    if (NumberOfBallsInJar >= 10)
                    {
                        BRAVONORMissions.LeaveAtLeast10InJar.ProgressCount++;
                    }
                }

                Utils.SetObjectActive(levelCompletedText, true);
                return true;
            }
            else if (checkGameDone.IsDone &&
                BallRenderer.Instance.GetNumStandardBalls() == 0 &&
                !Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing))
            {
                // This loss applies only after checkGameDone has elapsed, with no standard balls
                // left and no in-app purchasing supported by the store.
                Vector3 pos = Vector3.zero;
                pos.z = -50f;

                LevelState.Instance.EndTheGame( false );

                Utils.InstantiateAsChild( timeUpLosePrefab, pos, GameState.Instance.GetParent());
              
                gameOver = true;
                GameState.Instance.ResetProvisionTimeCounter();
                  return true;
            }
        }
        else
        {
            // Freestyle wins once every active ball is in the queue, so the jar itself is empty.
            // The scoresheet follows after 1.5 seconds.
            if (ballRenderer.GetNumActiveBalls() <= ballList.Count)
            {
                Statistics.Instance.Incr("Games", 1);
                Statistics.Instance.Incr("TimePlayed", (int)LevelState.Instance.GameTime);


                GameDB.Instance.LevelCompleted = true;
                LevelState.Instance.EndTheGame( true );
                
                gameOver = true;
                GameState.Instance.ResetProvisionTimeCounter();
                gameOverTime = Time.timeSinceLevelLoad;
                GameAudio.PlaySoundEffect(GameAudio.SoundEffect.YouWinRace, 1);
                LevelState.Instance.AddTimedEvent(1.5f, LoadScoresheet);
                return true;
            }
        }
        return false;
    }
    #endregion // logic functions

    #region Input function NOT USED AT THE MOMENT
    public bool IsGamePaused
    {
        set { }
        // Reports paused when timeScale is approximately zero; the setter has no effect.
        get { return Mathf.Approximately(Time.timeScale, 0); }
    }

    #endregion

    #region Main update

    void Update()
    {
        testGod = true;

        // While paused, the whole update is skipped, including game-over checks and input.
        if (GameState.IsGamePaused)
        {
            return; // Game is paused so do not update this.
        }

        try
        {
            if (debugMesh)
            {
                debugMesh.text = "Game Over: " + gameOver +
                    "Time: " + Time.timeSinceLevelLoad + " Scale: " + Time.timeScale;
            }

            // IsGameOver ends the game and spawns prefabs, so it is only called while gameOver is
            // false, and the frame that ends the game stops here.
            if (!gameOver && IsGameOver())
            {
                // Do not do another update if the game is over.
                return;
            }
            #region Code to update the tutorial.
            if (!gameOver)
            {
                // Spawns a notification for the current tutorial item when it is allowed and not
                // yet shown or completed. It moves to the next item once the current one is
                // completed.
                if (!TutorialManager.Instance.IsDone && IsOkToStartGame)
                {
                    TutorialItem t = TutorialManager.Instance.GetCurrent();

                    if (!t.IsCompleted && !t.IsShowing && t.IsOkToShow)
                    {
                        tutorialObject = (GameObject)UnityEngine.Object.Instantiate(tutorialPrefab, Vector3.zero, Quaternion.identity);

                        if (tutorialObject)
                        {
                            t.IsShowing = true;
                            TutorialNotification tutorial = tutorialObject.GetComponent<TutorialNotification>();

                            tutorial.SetTutorialInfo(t);
                        }
                    }

                    if (t.IsCompleted)
                    {
                        TutorialManager.Instance.FindNextItem();
                    }
                }
            }
            else if (tutorialObject)
            {
                // After game over, any tutorial notification still referenced is dismissed. If the
                // current item is titled tutorialmulti, the coins tutorial is marked completed.
                TutorialNotification t = tutorialObject.GetComponent<TutorialNotification>();
                t.DismissNotification();

                // Code to make sure we get the coins while the game
                // is DONE.
                BRAVONORTutorials.BRAVONORTutorial tt = TutorialManager.Instance.GetCurrent() as BRAVONORTutorials.BRAVONORTutorial;

                if (tt.title.ToLower() == "tutorialmulti")
                {
                    BRAVONORTutorials.Instance.tutorialShowCoins.IsCompleted = true;
                }
            }
            #endregion

            #region Code to check if the game was really used.
            if (TutorialManager.Instance.IsDone)
            {
                Utils.Log("The tutorial is done");
            }
            #endregion

            // For the first 1.5 seconds, scaled by timeScale, the frame ends before input and the
            // queue are handled.
            if(Time.timeSinceLevelLoad < 1.5f * Time.timeScale)
            {
                return;
            }

            #region Handle pausing of the game
            if (GuiManager.IsKeyPressed(KeyCode.P))
            {
				GameState.IsGamePaused = false;
            }

            if (currentPauseGame)
            {
                GameObject.DestroyObject(currentPauseGame);
                currentPauseGame = null;
            }
            #endregion

            GameState.Instance.SetCurrentGameTime(GameState.Instance.GameTimer.ElapsedTime);

            Vector3 mousePos = Utils.MouseWorldPos;
            mousePos.z = -20.0f;

            // The ray starts in front of the scene at z -20 and points along +z, so RaycastAll
            // returns everything under the pointer.
            Ray ray = new Ray(mousePos, Vector3.forward);

            bool hitFound = false;
            var hits = Physics.RaycastAll(ray);

            float mouseX = vPos.x;

            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject == playField)
                {
                    // Example: with playAreaWidth 15, a hit at u = 0.25 gives mouseX = -7.5.
                    mouseX = Mathf.Lerp(-playAreaWidth, playAreaWidth, hit.textureCoord.x);
                    lastMouseX = float.MaxValue;
                    hitFound = true;

                    break;
                }
            }

            // Any hit on a GUI-layer object that is not a ball cancels the playField hit, so
            // pressing on GUI neither moves nor drops the ball.
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject != playField)
                {
                    BallDescriptor b = hit.collider.gameObject.GetComponent(typeof(BallDescriptor)) as BallDescriptor;

                    if (b == null)
                    {
                        if (hit.collider.gameObject.layer == GuiManager.Instance.GUILayer)
                        {
                            lastMouseState = false;
                            hitFound = false;
                            break;
                        }
                    }
                }
            }

            Vector3 ballOrigin = this.gameObject.transform.position;
            // Drops need a playField hit, permission to start, and no tutorial popup on screen.
            bool verifiedInput = hitFound && IsOkToStartGame && tutorialObject == null;

            if (hitFound)
                vPos.x = mouseX;

            vPos.y = y;


            if (lastMouseX != vPos.x)
            {
                lastMouseX = vPos.x;
                x = vPos.x;
            }

            float val = Input.GetAxis("Horizontal");
            bool joystickInput = false;

            // The axis moves x at 22 units per second of unscaled time because deltaTime is
            // divided by timeScale. Example: val 1 at 60 fps moves about 0.37 per frame, before
            // the ±playAreaWidth clamp.
            if (val != 0)
            {
                float movementSpeed = 22.0f;

                x += Time.deltaTime / Time.timeScale * (movementSpeed * val);

                if (x < -movementSpeed)
                    x = -movementSpeed;

                if (x > movementSpeed)
                    x = movementSpeed;

                joystickInput = true;
            }

            x = Mathf.Clamp(x, -playAreaWidth, playAreaWidth);
            vPos.x = x;
            vPos.z = 0;

            vOverJarPosition = vPos;

            // Refill, then prune, then layout, so a ball added this frame is positioned in the
            // same frame.
            ChooseNextBall();

            ValidateBalls();
            AnimateMarblesToPositions(ScreenManager.Instance.IsLandscape != lastLandscape);

            lastLandscape = ScreenManager.Instance.IsLandscape;

            if (IsOkToStartGame)
            {
                if (highlightInterval.IsDone)
                {
                    highlightInterval.StartTimer(UnityEngine.Random.Range(7.0f, 12.0f));

                    BallRenderer.Instance.AddMarbleHighlight();
                }
            }

            if (!LevelState.Instance.IsTimeLow)
            {
                canShowTimeWarning = true;
            }

            if (ballList.Count > 0)
            {
                // The head of the queue is always the ball being aimed and dropped.
                BallList b = ballList.GetHead() as BallList;

                dropBall = b.ball;
                dropBall.IsFullSize = true;

                if (dropBall)
                {
                    float dropDelta = Time.timeSinceLevelLoad - dropTime;
                    vPos.x = x;
                    vPos.y = y;
                    vPos.z = 0.0f;


                    if (verifiedInput && !MultiTouchEffect.Instance.IsEffectActive)
                    {
                        bool shouldDrop = false;

                        if (!CurrentInGameMenu)
                        {
                            // A mouse drop fires when the button was pressed last frame and is not
                            // now, or when a release is reported, and only 0.5 s after the
                            // previous drop. Space skips that delay.
                            if (!Utils.IsMousePressed() && lastMouseState != Utils.IsMousePressed()
                            || Utils.IsMouseButtonReleased())
                            {
                                if (dropDelta >= 0.50f)
                                {
                                    shouldDrop = true;
                                }
                            }
                        }

                        if (!CurrentInGameMenu)
                        {
                            if (GuiManager.IsKeyPressed(KeyCode.Space))
                            {
                                shouldDrop = true;
                            }
                        }

                        // Space also requires the pointer to be over playField.
                        if (shouldDrop && hitFound)
                        {
            
                            vPos.x = x;
                            vPos.y = y;
                            vPos.z = 0.0f;

                            // The ball is placed at the drop column and leaves the queue. Moving
                            // it to the default layer and giving it 10 units per second of
                            // downward velocity releases it into the jar.
                            dropBall.gameObject.transform.position = vPos;

                            // Automatically invalidate the drop ball.
                            ballList.Remove(ballList.GetHead());
                            dropBall.gameObject.layer = c_DefaultLayer;


                            if (dropBall.gameObject.GetComponent<Rigidbody>())
                            {
                                dropBall.gameObject.GetComponent<Rigidbody>().velocity = Vector3.down * 10.0f;
                            }


                            currentBallType = BallRenderer.BallType.None;
                            BRAVONORTutorials.Instance.tutorialDropMarble.IsCompleted = true;

                            LevelState.Instance.ScoreMultiplier = 1;
                            LevelState.Instance.IncrDropCounter();
                            GameState.Instance.RecordDropBall();

                            // The first drop starts the game clock, resets the highlight timer,
                            // and marks the game running through IsGameRunning.
                            GameState.Instance.GameTimer.StartTimer();
                            highlightInterval.Reset(true);

                            dropTime = Time.timeSinceLevelLoad;

                            snapToMouse = false;
                            IsGameRunning = true;
                            started = true;

                            checkGameDone.StartTimer();
                            dismissTimeWarning = true;
                        }
                    }
                }

                if (!CurrentInGameMenu)
                {
                    // Forced to false while a menu is open, so closing the menu cannot look like a
                    // release and drop a ball.
                    lastMouseState = Utils.IsMousePressed() || Utils.IsMouseButtonDown();
                }
                else
                {
                    lastMouseState = false;
                }

                if (hitFound && dropBall && Utils.IsMousePressed())
                {
                    {
                        // Holding the press over playField for more than 0.75 s, scaled, turns on
                        // the laser pointer for the drop ball. Releasing or leaving playField
                        // resets the hold time and hides it.
                        if (Time.timeSinceLevelLoad - laserHold > 0.75f * Time.timeScale)
                        {
                            ballRenderer.SetLaserPointer(true, dropBall.BallIndex);
                            BRAVONORTutorials.Instance.tutorialUseLaser.IsCompleted = true;
                        }
                    }
                }
                else
                {
                    laserHold = Time.timeSinceLevelLoad;
                    ballRenderer.SetLaserPointer(false, 0);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and the rest of this frame is skipped; the next frame runs
            // the loop again.
            Utils.LogError("DropController.Update threw an exception: " + e.Message + " at " + e.StackTrace);
            if (debugMesh)
            {
                debugMesh.text = "Someone threw an exception";
            }
        }

    }
    #endregion
}
