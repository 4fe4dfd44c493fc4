/*
 * Drives a jar-filling emitter: an interval timer walks it through Pause, Down, Out and Up states
 * while a dragon slider follows the emitter up and down, and each ball passing its trigger is
 * redirected into the jar. StartDropping arms the timer (or restores a saved jar). Update advances
 * the states and calls DropSomeBalls once per wave. DropSomeBalls stacks freshly allocated balls
 * above the emitter and, on the first wave, schedules PickPuzzlePieces, which swaps settled balls
 * for puzzle pieces and then freezes or locks others. The marbleList array is shared with
 * AdjustDropLocation, which keeps first-wave balls lined up with the emitter every frame.
 */
using UnityEngine;

using LANNEVEX;

public class BallEmitter : MonoBehaviour {

	/// <summary>
	/// Set once DropSomeBalls has run for the current wave, so the Down-done branch in Update fires
	/// only once until BeginNewDrop clears it.
	/// </summary>
	private bool dropped = false;
	/// <summary>
	/// The timer whose state (Pause, Down, Out, Up) and progress T drive both the emitter height
	/// and the dragon slider height.
	/// </summary>
	private Timers.Interval dropTimer;
	
	public bool emitPuzzle = true;
	/// <summary>
	/// These four flags and emitBomb are all reassigned on every DropSomeBalls call, so inspector
	/// values last only until the first drop.
	/// </summary>
	public bool emitHourglass;
	public bool emitLightning;
	public bool emitFire;
	public bool emitBomb = true;
	
	public int numBalls = 100;
	public GameObject emitObject;
	public bool leftSide;
	
	/// <summary>
	/// Horizontal slider positions, one per display style; GetSliderX picks one and GetMarbleX
	/// turns it into the emitter x.
	/// </summary>
	public float landscape169X = -15;
	public float landscape1610X = -15;
	public float landscape43X = -15;
    public float landscape32X = -15;
   public float portrait169X = -15;
	public float portrait1610X = -15;
	public float portrait43X = -15;
	public float portrait32X = -15;
	
	/// <summary>
	/// Per-display-style multipliers returned by GetVelocityModifier, which returns 0 for a style
	/// it does not list.
	/// </summary>
	public float velocityScale169L = 1;
	public float velocityScale1610L = 1;
	public float velocityScale43L = 1;
	public float velocityScale32L = 1;
	public float velocityScale169P = 1;
	public float velocityScale1610P = 1;
	public float velocityScale43P = 1;
	public float velocityScale32P = 1;
	
	/// <summary>
	/// Counts DropSomeBalls calls; only wave 0 records balls into marbleList and gets puzzle
	/// pieces, pebbles and special balls.
	/// </summary>
	public int dropWave = 0;
	public float dropOffset = -1;
    public float dropOffsetLandscape = -1;
 
    public GameObject smokePrefab;
	public GameObject steamPrefab;
	public GameObject smokeEmitObject;
	public DragonSidePicker fireEye;
    public DragonSidePicker fireJaw;
    public bool playSound;

    /// <summary>
    /// The first-wave balls, indexed by dropCount, that AdjustDropLocation keeps aligned with the
    /// emitter x.
    /// </summary>
    private BallDescriptor[] marbleList;
	private int dropCount = 0;
	public GameObject flashPrefab;
	
	public GameObject dragonSlider;
	
	public float raiseTime = 4;
	public float maxVelocity = 5;
	
	public Vector3 minPoint = Vector3.zero;
	public Vector3 maxPoint = Vector3.zero;
	public float dragonStartY;
	public float dragonStopY;
	
	private Vector3 minDir = Vector3.down;
	private Vector3 maxDir = Vector3.down;
	
	public Vector3 emitPoint = Vector3.zero;
	
	public Vector3 dragonPos;
	
	private bool started = false;
	
	public bool useDatabaseDirectionOverride = true;
	
	/// <summary>
	/// Timer T lerps the emitter height between upY and downY, the emitter's starting y captured in
	/// Start; marbleX is the x the first-wave balls were last moved to.
	/// </summary>
	private float upY = 25;
	private float downY;
	private float marbleX;
	
	/// <summary>
	/// Reading this property also writes dragonPos.y, so Update must read it before copying
	/// dragonPos back onto the slider.
	/// </summary>
	private Vector3 Position
	{
		get
		{
			Vector3 pos = transform.position;
			if (dropTimer.TimerState == Timers.State.Down || dropTimer.TimerState == Timers.State.Up)
			{
				pos.y = Mathf.Lerp(upY, downY, dropTimer.T);
				dragonPos.y = Mathf.Lerp(dragonStartY, dragonStopY, dropTimer.T);
			}
			else
			{
				// When no Down or Up move is running, the emitter is parked at a fixed height of
				// 30.
				pos.y = 30;
			}
			pos.x = GetMarbleX();
			
			return pos;
		}
	}
	
	/// <summary>
	/// Example in landscape: slider x -15, renderer at x 0 and dropOffsetLandscape -1 give -15 - 0
	/// - 1 = -16. In portrait the offset sum is instead converted into the ball renderer's local
	/// space.
	/// </summary>
	public float GetMarbleX()
	{
		float ret = GetSliderX();
        Vector3 renderPos = BallRenderer.Instance.gameObject.transform.position;
        ret -= renderPos.x;
		if (ScreenManager.Instance.IsLandscape)
		{
			return ret + dropOffsetLandscape;
		}
		Vector3 pos = new Vector3(ret + dropOffset, 0, 0);
        return BallRenderer.Instance.gameObject.transform.InverseTransformPoint(pos).x;
	}
	
	public float GetSliderX()
	{
		switch(ScreenManager.GetDisplayStyle)
		{
			case ScreenManager.DisplayStyle.Landscape1610:
				return landscape1610X;
			case ScreenManager.DisplayStyle.Landscape169:
				return landscape169X;
			case ScreenManager.DisplayStyle.Landscape43:
				return landscape43X;
			case ScreenManager.DisplayStyle.Landscape32:
				return landscape32X;
			case ScreenManager.DisplayStyle.Portrait1610:
				return portrait1610X;
            case ScreenManager.DisplayStyle.Portrait169:
                return portrait169X;
            case ScreenManager.DisplayStyle.Portrait43:
				return portrait43X;
			case ScreenManager.DisplayStyle.Portrait32:
				return portrait32X;
		}	
	
		// Reached only for a display style the switch does not list; an x of 0 then stands in for
		// the slider.
		return 0;	
	}
	
	public float GetVelocityModifier()
	{
		switch(ScreenManager.GetDisplayStyle)
		{
			case ScreenManager.DisplayStyle.Landscape1610:
				return velocityScale1610L;
			case ScreenManager.DisplayStyle.Landscape169:
				return velocityScale169L;
			case ScreenManager.DisplayStyle.Landscape43:
				return velocityScale43L;
			case ScreenManager.DisplayStyle.Landscape32:
				return velocityScale32L;
			case ScreenManager.DisplayStyle.Portrait1610:
				return velocityScale1610P;
            case ScreenManager.DisplayStyle.Portrait169:
                return velocityScale169P;
            case ScreenManager.DisplayStyle.Portrait43:
				return velocityScale43P;
			case ScreenManager.DisplayStyle.Portrait32:
				return velocityScale32P;
		}	
		return 0;
	}
	
	/// <summary>
	/// Runs every frame from Update, even before dropping starts, so the emitter x tracks
	/// display-style changes.
	/// </summary>
	public void AdjustDropLocation()
	{
		float x = GetSliderX();
		Vector3 pos = dragonSlider.transform.position;
		dragonSlider.transform.position = pos;
		// Refreshes dragonPos from the slider's current local position; Update writes it back to
		// the slider while the timer is in Down or Up.
		dragonPos = dragonSlider.transform.localPosition;
		
		x = GetMarbleX();
		
		pos = new Vector3(x, 0, 0);
		
		
		pos = gameObject.transform.position;
		pos.x = x;
		gameObject.transform.position = pos;
		
		if (marbleList != null)
		{
			foreach(BallDescriptor desc in marbleList)
			{
				if (!desc)
					continue;
				Vector3 marblePos = desc.gameObject.transform.position;
				// Only balls still at the previous column x are moved, so balls that have already
				// rolled elsewhere keep their positions.
				if (Mathf.Approximately(marblePos.x, marbleX))
				{
					marblePos.x = x;
					desc.gameObject.transform.position = marblePos;
				}
			}
		}
		// Remembers the new column so the next frame can recognise which balls are still in it.
		marbleX = x;
	}
	
	public void StartDropping()
	{
		// When a saved jar is waiting, only the left-side emitter restores it and marks play ready
		// after 0.5, while the right-side emitter does nothing; no timer is started, so Update
		// stays idle.
		if (JarRestore.Instance.HasLevelToLoad)
		{
			if(leftSide)
			{
				JarRestore.Instance.RestoreLevel();
				LevelState.Instance.AddTimedEvent(.5F, SetOkToPlay, null);
				LevelState.Instance.IsBallsDropping = true;
				GameAudio.PlaySoundEffect(GameAudio.SoundEffect.DragonDown, 1, AudioManager.AudioPriority.High);
			}
		}
		else
		{
			Utils.Log("Start Dropping");
			// Pause is the first state; Update moves from it to Down once it finishes, and started
			// lets Update run that state machine at all.
			dropTimer.StartTimer(Timers.State.Pause);
			started = true;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// With the override on, only the y of the two aim points comes from GameDB; x and z keep
		// their inspector values.
		if (useDatabaseDirectionOverride)
		{
			minPoint.y = GameDB.Instance.EmitYMin;
			maxPoint.y = GameDB.Instance.EmitYMax;
		}
		// Both directions are unit vectors from the emitter towards the aim points, and
		// OnTriggerEnter blends between them.
		minDir = minPoint - transform.position;
		maxDir = maxPoint - transform.position;
		minDir.Normalize();
		maxDir.Normalize();
		downY = transform.position.y;
		dropTimer = new Timers.Interval(1);
		dropTimer.SetTimerDirection(Timers.TimeDirection.Forward);
		transform.position = Position;
		// The inspector value is passed to GameDB, which returns the speed actually used.
		maxVelocity = GameDB.Instance.MaxEmitterVelocity(maxVelocity);
		
		dragonPos = dragonSlider.transform.localPosition;
		dragonPos.y = dragonStartY;
		dragonSlider.transform.localPosition = dragonPos;
		// The slider starts at dragonStartY and hidden; Update shows it once the timer enters Down
		// or Up.
		dragonSlider.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	[ExecuteInEditMode]
	void Update ()
	{
		// Each finished state starts the next: Pause finishes into Down (1 unit, with a sound),
		// Down into Out (raiseTime, with the ball drop), and Out into Up (1 unit, timer reversed).
		AdjustDropLocation();
		
		if (!started)
			return;
		
		if (dropTimer.TimerState == Timers.State.Down || dropTimer.TimerState == Timers.State.Up)
		{
			dragonSlider.gameObject.SetActive(true);
		
			transform.position = Position;
			dragonSlider.transform.localPosition = dragonPos;
		}
		
		if (!dropped && dropTimer.IsDone && dropTimer.TimerState == Timers.State.Down)
		{
			// The timer is restarted before the drop, so the next frame sees the Out state and
			// does not drop again even before dropped is read.
			dropTimer.StartTimer(raiseTime, Timers.State.Out);
			LevelState.Instance.IsBallsDropping = true;
			DropSomeBalls(numBalls);
		}
		
		if (dropTimer.TimerState == Timers.State.Out && dropTimer.IsDone)
		{
			// Up uses the same lerp as Down with the timer reversed, so the emitter and slider
			// travel back towards upY and dragonStartY.
			dropTimer.SetTimerDirection(Timers.TimeDirection.Reverse);
			dropTimer.StartTimer(1, Timers.State.Up);
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.DragonUp, 1, AudioManager.AudioPriority.High);
		}
		
		if (dropTimer.IsDone && dropTimer.TimerState == Timers.State.Pause)
		{
			dropTimer.StartTimer(1, Timers.State.Down);
			GameAudio.PlaySoundEffect(GameAudio.SoundEffect.DragonDown, 1, AudioManager.AudioPriority.High);
		}
		
	}
	
	public int GetNumDropBalls
    {
        get { return numBalls; }
    }

    /// <summary>
    /// Rearms a later wave by going straight to Down with the timer forward; Update acts on it only
    /// if StartDropping has already set started. DropSomeBalls then takes its ball count from
    /// GameDB, not from this value.
    /// </summary>
    public void BeginNewDrop(int numBalls)
	{
		this.numBalls = numBalls;
		dropTimer.StartTimer(Timers.State.Down);
		dropTimer.SetTimerDirection(Timers.TimeDirection.Forward);
		dropped = false;
		
		marbleList = new BallDescriptor[numBalls];
		dropCount = 0;
	}

    public int GetNumBalls
    {
        get  { return numBalls; }
    }

    /// <summary>
    /// Called for every collider entering the trigger; each ball gets a new direction, speed and
    /// position.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
		// The fill sound plays only for the left-side emitter and only the first time, since
		// playSound stays true afterwards.
		if (!playSound && leftSide)
		{
	        playSound = true;
		    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MarblesFillBowl, 1, AudioManager.AudioPriority.High);
		}	

        float rand = Random.Range(0.0f, 1.0f);
        // The two Vector3 directions convert to Vector2 here, so the new direction drops any z
        // component. With rand 0.5 it points halfway between minDir and maxDir.
        Vector2 newDir = Vector2.Lerp(minDir, maxDir, rand);
        newDir.Normalize();
        Vector3 velocity = col.gameObject.GetComponent<Rigidbody>().velocity;

        // Normalising and then scaling sets the speed to maxVelocity whatever the incoming speed;
        // a ball arriving at zero speed stays at zero.
        velocity.Normalize();
        velocity *= maxVelocity;
        col.gameObject.GetComponent<Rigidbody>().velocity = newDir * velocity.magnitude;
		Vector3 pos = emitObject.transform.position;
		if (ScreenManager.Instance.IsLandscape)
		{
			emitPoint = pos;
		}
		else
		{
            emitPoint = BallRenderer.Instance.gameObject.transform.InverseTransformPoint(pos);
			// In portrait the emit point uses renderer-local x and z but the world y raised by
			// 1.5.
			emitPoint.y = pos.y + 1.5f;
        }
        emitPoint -= BallRenderer.Instance.gameObject.transform.position;

		// An emit point of exactly zero is read as unset, and the ball then keeps its current
		// position.
		if (emitPoint.sqrMagnitude > 0)
			col.gameObject.transform.position = emitPoint;
		
		if (ScreenManager.Instance.IsLandscape)
		{
			if (GameDB.Instance.HasSnow)
			{
				if (steamPrefab)
	                Instantiate(steamPrefab, smokeEmitObject.transform.position, leftSide ? Quaternion.AngleAxis(90, Vector3.up) : Quaternion.AngleAxis(-90, Vector3.up));
			}
			else if (smokePrefab)
                Instantiate(smokePrefab, smokeEmitObject.transform.position, leftSide ? Quaternion.AngleAxis(90, Vector3.up) : Quaternion.AngleAxis(-90, Vector3.up));
        }

		if (fireEye)
			fireEye.ShowFire();
		if (fireJaw)
			fireJaw.ShowFire();
    }

	/// <summary>
	/// True only for ordinary ball types; the special-ball loops in DropSomeBalls use it, so a slot
	/// already turned special is never picked again.
	/// </summary>
	private bool IsReplacableBall(BallRenderer.BallType ballType)
	{
		return ballType != BallRenderer.BallType.Puzzle &&
				ballType != BallRenderer.BallType.Bomb &&
				ballType != BallRenderer.BallType.Fire &&
				ballType != BallRenderer.BallType.Hourglass &&
				ballType != BallRenderer.BallType.BallDrop &&
				ballType != BallRenderer.BallType.Lightning;
	}
	
	private void SetOkToPlay(object obj)
	{
		DropController.Instance.IsOkToStartGame = true;
	}
	
	/// <summary>
	/// Decrements counter only when the ball is really converted, so callers can keep retrying
	/// random indices until their count reaches zero.
	/// </summary>
	private bool AssignSpecial(ref BallDescriptor[] allMarbles, int index, ref int counter, BallRenderer.BallState newState)
	{
		if (!allMarbles[index])
			return false;
		if (allMarbles[index].State != BallRenderer.BallState.Active)
			return false;
		if (allMarbles[index].BallType == BallRenderer.BallType.Puzzle)
			return false;
		if (DropController.Instance.IsBallNextOrDrop(allMarbles[index]))
			return false;
		if (BallRenderer.Instance.IsSpecialNonPuzzle(allMarbles[index].BallType))
			return false;
		
		--counter;
		allMarbles[index].State = newState;
		
		if (flashPrefab)
		{
			Vector3 pos = BallRenderer.Instance.BallWorldPosition(allMarbles[index]);
			pos.z = -1;
			// The flash is placed at z -1 so it renders in front of the ball's plane.
			Instantiate(flashPrefab, pos, Quaternion.identity);
		}
		return true;
	}
	
	private void TopTheJar()
	{
		JarTopper.TopTheJar(2);
	}
	
	private struct MarblePicker
	{
		public int numPuzzlePieces;
		public int numFrozen;
		public int numLocked1;
		public int numLocked2;
		public bool doingCapture;
	}
	
	/// <summary>
	/// Runs from a level event after the first drop has settled. It first converts random balls
	/// into puzzle pieces, then turns GameDB probabilities into counts of frozen and locked balls.
	/// </summary>
	private void PickPuzzlePieces(MarblePicker info)
	{
		int counter = 0;
		const float MINPUZZLESEPARATION = 4.5f;
		int iterations = 0;
		
		BallDescriptor[] allMarbles = BallRenderer.Instance.GetAllActiveBalls();
		// dropCount is reused here as the number of active balls to choose from, replacing its
		// meaning as the marbleList fill count.
		dropCount = allMarbles.Length;
		
		while (counter < info.numPuzzlePieces && iterations < 200 && dropCount > 0)
		{
			int index = Random.Range(0, dropCount);
			iterations++;
			if (!allMarbles[index])
				continue;
			if (allMarbles[index].state != BallRenderer.BallState.Active)
				continue;

            Vector3 pos = allMarbles[index].transform.position;
			
            // Pieces rotate through three zones: counter 0, 3, 6... need x >= 3, counter 1, 4...
            // need x <= -3, and counter 2, 5... need x between -3 and 3.
            if (counter % 3 == 0 && pos.x < 3)
                continue;
            if (counter % 3 == 1 && pos.x > -3)
                continue;
            if (counter % 3 == 2 && (pos.x < -3 || pos.x > 3))
                continue;
            if (DropController.Instance.IsBallNextOrDrop(allMarbles[index]))
				continue;
			if (BallRenderer.Instance.IsSpecialNonPuzzle(allMarbles[index].BallType))
				continue;
			bool skip = false;
			
			float minDistance = float.MaxValue;	// to debug
			// Any existing active puzzle piece closer than 4.5 units rejects the candidate,
			// keeping pieces apart.
			for (int i = 0; i < dropCount; ++i)
			{
				if (allMarbles[i].State != BallRenderer.BallState.Active)
					continue;
				if (allMarbles[i].BallType != BallRenderer.BallType.Puzzle)
					continue;
				Vector3 dist = allMarbles[index].transform.position - allMarbles[i].transform.position;
				minDistance = Mathf.Min(dist.magnitude, minDistance);
				if (dist.magnitude <MINPUZZLESEPARATION)
				{
					skip = true;
					break;
				}
			}
			
			if (skip)
				continue;
			
			if (flashPrefab)
			{
				Vector3 newPos = BallRenderer.Instance.BallWorldPosition(allMarbles[index]);
				newPos.z = -1;
				Instantiate(flashPrefab, newPos, Quaternion.identity);
			}
			// Replacement is allocate-then-free at the same position, and the array slot is
			// updated so later distance checks see the new piece.
			BallDescriptor newBall = BallRenderer.Instance.AllocateBall(BallRenderer.BallType.Puzzle,
					allMarbles[index].transform.position,
					BallRenderer.BallState.Active);
			BallRenderer.Instance.FreeBall(allMarbles[index]);
			
			allMarbles[index] = newBall;
			++counter;
		}
		
		// The fallback pass drops the zone and spacing rules and accepts any ordinary active ball.
		if (counter < info.numPuzzlePieces || iterations == 200)
		{
			Utils.Log("Secondary search for puzzle piece location because they don't all fit");
			// Now do a searchandreplace
			iterations = 0;
			while(counter < info.numPuzzlePieces && iterations < 200)
			{
				int index = Random.Range(0, dropCount);
				iterations++;
				if (allMarbles[index].State != BallRenderer.BallState.Active)
					continue;
				if (allMarbles[index].BallType == BallRenderer.BallType.Puzzle)
					continue;
				if (DropController.Instance.IsBallNextOrDrop(allMarbles[index]))
					continue;
				if (BallRenderer.Instance.IsSpecialNonPuzzle(allMarbles[index].BallType))
					continue;

				BallDescriptor newBall = BallRenderer.Instance.AllocateBall(BallRenderer.BallType.Puzzle,
						allMarbles[index].transform.position,
						BallRenderer.BallState.Active);
				
				BallRenderer.Instance.FreeBall(allMarbles[index]);
				allMarbles[index] = newBall;
				Utils.Log("Replacement marble is: " + newBall.BallIndex);
				++counter;
			}
		}
		
		if (counter < info.numPuzzlePieces)
		{
			Utils.LogError("Unable to find sufficient puzzle marbles");
            // try again
            Application.LoadLevel(Application.loadedLevel);
            return;
		}
		
		int numFrozen = GameDB.Instance.FreezeProbability;
		int num1Locks = GameDB.Instance.Lock1Probability;
		int num2Locks = GameDB.Instance.Lock2Probability;
		
		// Each probability is tripled and clamped to 0..100; for example a FreezeProbability of 10
		// gives 30 frozen balls.
		int totalSpecials = Mathf.Clamp((numFrozen) * 3, 0, 100);
		int totalLock1s = Mathf.Clamp((num1Locks) * 3, 0, 100);
		int totalLock2s = Mathf.Clamp((num2Locks) * 3, 0, 100);
		
		
		// The modifier caps specials at a share of the non-puzzle balls: half by default, three
		// quarters at difficulty 2, and all of them at difficulty 3 or during a capture.
		float numbermodifier = 0.5f;
		int specialdifficulty = GameDB.Instance.CurrentPuzzleDifficultyLevel;
		if (specialdifficulty == 2)
			numbermodifier = 0.75f;
		if (specialdifficulty == 3 || info.doingCapture)
			numbermodifier = 1;
		
		// Each pass removes 0 or 1 from every count above 2 (the integer Random.Range excludes its
		// max). Example: 100 balls, 9 pieces, modifier 0.5 gives a cap of 45.5, so totals of 90
		// shrink until they fit, and the loop also stops once their sum is below 10.
		while (totalSpecials + totalLock1s + totalLock2s > (allMarbles.Length - info.numPuzzlePieces) * numbermodifier)
		{
			if (totalSpecials > 2)
				totalSpecials -= Random.Range (0, 2);
			if (totalLock1s > 2)
				totalLock1s -= Random.Range(0, 2);
			if (totalLock2s > 2)
				totalLock2s -= Random.Range(0, 2);
		
			if (totalLock2s + totalLock1s + totalSpecials < 10)
				break; // getting a bit silly here!
		}
		
		
		// When the counts land within 5 of the non-puzzle total they are stretched to fill it
		// exactly. Example: 91 slots and counts 30, 30, 28 make frozen 33, and the two lock counts
		// then recompute to 30 and 28.
		bool closeToTotal = Mathf.Abs(totalSpecials + totalLock1s + totalLock2s - (allMarbles.Length - info.numPuzzlePieces)) < 5;
		if (closeToTotal && totalSpecials > 0)
		{
			totalSpecials = allMarbles.Length - info.numPuzzlePieces - totalLock1s - totalLock2s;
		}
		if (closeToTotal && totalLock1s > 0)
		{
			totalLock1s = allMarbles.Length - info.numPuzzlePieces - totalSpecials - totalLock2s;
		}
		if (closeToTotal && totalLock2s > 0)
		{
			totalLock2s = allMarbles.Length - info.numPuzzlePieces - totalSpecials- totalLock1s;
		}
		
		
		iterations = 0;
		// Up to 200 random tries, then a linear sweep catches any frozen balls still owed.
		while (totalSpecials > 0 && iterations < 200)
		{
			int index = Random.Range(0, allMarbles.Length);

			iterations++;
			AssignSpecial(ref allMarbles, index, ref totalSpecials, BallRenderer.BallState.Frozen);
		}
		
		for (int i = 0, iMax = allMarbles.Length; i< iMax && totalSpecials > 0; ++i)
		{
			AssignSpecial(ref allMarbles, i, ref totalSpecials, BallRenderer.BallState.Frozen);
		}
		
		iterations = 0;
		// Double locks are assigned before single locks, first randomly and then by sweep.
		while ((totalLock1s > 0 || totalLock2s > 0) && iterations < 200)
		{
			int index = Random.Range(0, allMarbles.Length);
			iterations++;
			if (totalLock2s > 0)
				AssignSpecial(ref allMarbles, index, ref totalLock2s, BallRenderer.BallState.Locked2);
			else if (totalLock1s > 0)
				AssignSpecial(ref allMarbles, index, ref totalLock1s, BallRenderer.BallState.Locked);
		}
		for (int i = 0, iMax = allMarbles.Length; i< iMax && (totalLock1s > 0 || totalLock2s > 0); ++i)
		{
			if (totalLock2s > 0)
				AssignSpecial(ref allMarbles, i, ref totalLock2s, BallRenderer.BallState.Locked2);
			else if (totalLock1s > 0)
				AssignSpecial(ref allMarbles, i, ref totalLock1s, BallRenderer.BallState.Locked);
		}

	}
	
	/// <summary>
	/// The Amount argument is replaced by GameDB.NumBalls, so GameDB sets the wave size.
	/// </summary>
	public void DropSomeBalls(int Amount)
	{
		numBalls = GameDB.Instance.NumBalls;
		GameState.Instance.SetNumBallTypes(GameDB.Instance.NumBallTypes);
		
		Amount = numBalls;
		
		marbleList = new BallDescriptor[numBalls];
		dropCount = 0;
		
		Vector3 pos = new Vector3(GetMarbleX(), dragonStartY, 0);
		// Balls spawn starting 15 units above the emitter, and each next one is 7.5 units (sep
		// times 3) higher.
		pos = gameObject.transform.position;
		pos.y += 15;
        Vector3 startPos = pos;
        float sep = 2.5f;

        BallRenderer ballRender = FindObjectOfType(typeof(BallRenderer)) as BallRenderer;
		if (!ballRender)
            return;
		
		// Pick the balls now
		BallRenderer.BallType[] marble = new BallRenderer.BallType[Amount];
		for (int i = 0; i < Amount; ++i)
		{
			// Each ball type is uniform over the first GetNumBallTypes() enum values.
			marble[i] = (BallRenderer.BallType)UnityEngine.Random.Range(0, GameState.Instance.GetNumBallTypes());
		}

        // An even startLevelIndex makes the left emitter this level's side, and an odd one makes
        // it the right.
        bool isThisSide = (GameDB.Instance.startLevelIndex % 2 == 0) == leftSide;
		if (dropWave == 0 && !GameDB.Instance.IsFreeStylePlay && isThisSide)
		{

			MarblePicker pieceInfo = new MarblePicker();
			pieceInfo.numPuzzlePieces = GameDB.Instance.NumPuzzlePieces * 3;
			pieceInfo.doingCapture = false;
			// Jar topping is queued with a shorter delay than puzzle picking, and the picker gets
			// three times GameDB's piece count.
			LANNEVEX.TimedEventDispatcher.AddLevelEvent(17f, TopTheJar);
			
            LANNEVEX.TimedEventDispatcher.AddLevelEvent<MarblePicker>(18f, PickPuzzlePieces, pieceInfo);
		}
		LevelState.Instance.AddTimedEvent(8, SetOkToPlay, null);
		
		// Each special kind is enabled on this side when it has at least one piece, or on both
		// sides when it has more than one.
		emitBomb = (((GameDB.Instance.startLevelIndex % 2 == 0) == leftSide) && GameDB.Instance.NumBombPieces > 0) || (GameDB.Instance.NumBombPieces > 1);
		
		emitHourglass = (((GameDB.Instance.startLevelIndex % 2 == 0) == leftSide) && GameDB.Instance.NumHourglassPieces > 0) || (GameDB.Instance.NumHourglassPieces > 1);
		if (emitHourglass && GameState.IsUnlimitedTime.Value)
			emitHourglass = false;
		emitLightning = (((GameDB.Instance.startLevelIndex % 2 == 0) == leftSide) && GameDB.Instance.NumLightningPieces > 0) || (GameDB.Instance.NumLightningPieces > 1);
		emitFire = (((GameDB.Instance.startLevelIndex % 2 == 0) == leftSide) && GameDB.Instance.NumFirePieces > 0) || (GameDB.Instance.NumFirePieces > 1);
		bool emitDrop = (((GameDB.Instance.startLevelIndex % 2 == 0) == leftSide) && GameDB.Instance.NumRedropPieces > 0) || (GameDB.Instance.NumRedropPieces > 1);
		
        //Puzzle lobotomy
        emitBomb = false;
        emitHourglass = false;
        emitLightning = false;
        emitFire = false;

        if (emitBomb && dropWave == 0)
		{
			for (int i = 0; i < 3; ++i)
			{
	            int index;
	            do
	            {
	                index = UnityEngine.Random.Range(0, Amount);
	            } while (!IsReplacableBall(marble[index]));
	            marble[index] = BallRenderer.BallType.Bomb;
			}
		}
		// Puts BallDrop balls into three different random slots; once a slot turns BallDrop it
		// fails IsReplacableBall and is not drawn again.
		if (emitDrop && dropWave == 0)
		{
			for (int i = 0; i < 3; ++i)
			{
	            int index; 
	            do
	            {
	                index = UnityEngine.Random.Range(0, Amount);
	            } while (!IsReplacableBall(marble[index]));
	            marble[index] = BallRenderer.BallType.BallDrop;
			}
		}
		if (emitHourglass && dropWave == 0)
		{
			for (int i = 0; i < 3; ++i)
			{
	            int index;
	            do
	            {
	                index = UnityEngine.Random.Range(0, Amount);
	            } while (!IsReplacableBall(marble[index]));
	            marble[index] = BallRenderer.BallType.Hourglass;
			}
		}
		
		if (emitFire && dropWave == 0)
		{
			for (int i = 0; i < 3; ++i)
			{
	            int index;
	            do
	            {
	                index = UnityEngine.Random.Range(0, Amount);
	            } while (!IsReplacableBall(marble[index]));
	            marble[index] = BallRenderer.BallType.Fire;
			}
		}
		if (emitLightning && dropWave == 0)
		{
			for (int i = 0; i < 3; ++i)
			{
	            int index;
	            do
	            {
	                index = UnityEngine.Random.Range(0, Amount);
	            } while (!IsReplacableBall(marble[index]));
	            marble[index] = BallRenderer.BallType.Lightning;
			}
		}

        int numFrozen = GameDB.Instance.FreezeProbability;
        int num1Locks = GameDB.Instance.Lock1Probability;
        int num2Locks = GameDB.Instance.Lock2Probability;
		
        //Now do a pebble
		if (GameDB.Instance.GetNumPebbles == 1 && dropWave == 0)
		{
			if (leftSide && GameDB.Instance.CurrentLevelIndex % 2 == 1)
			{
				marble[marble.Length - 3] = BallRenderer.BallType.Pebble;	
			}
			else if (!leftSide && GameDB.Instance.CurrentLevelIndex % 2 == 0)
			{
				marble[marble.Length - 3] = BallRenderer.BallType.Pebble;	
			}
		}
		// With two pebbles each side gets one, at Length - 3 on its parity level and at Length / 2
		// (50 of 100) otherwise.
		if (GameDB.Instance.GetNumPebbles == 2 && dropWave == 0)
		{
			if (leftSide)
			{
				if (GameDB.Instance.CurrentLevelIndex % 2 == 1)
				{
					marble[marble.Length - 3] = BallRenderer.BallType.Pebble;	
				} else
				{
					marble[marble.Length / 2] = BallRenderer.BallType.Pebble;
				}
			}
			if (!leftSide)
			{
				if (GameDB.Instance.CurrentLevelIndex % 2 == 0)
				{
					marble[marble.Length - 3] = BallRenderer.BallType.Pebble;	
				} else
				{
					marble[marble.Length / 2] = BallRenderer.BallType.Pebble;
				}
			}
		}

        for (int i = 0; i < Amount; ++i)
        {
            BallRenderer.BallType type = marble[i];
            BallRenderer.BallState state = BallRenderer.BallState.Active;
            BallDescriptor desc = ballRender.AllocateBall(type, startPos, state);

            // Only first-wave balls are recorded, so AdjustDropLocation moves only those.
            if (dropWave == 0)
            {
                marbleList[dropCount] = desc;
                ++dropCount;
            }
            desc.gameObject.GetComponent<Rigidbody>().useGravity = true;
            startPos.y += sep * 3;
        }

        // Marks the wave as done and moves past wave 0, so later waves skip puzzle pieces, pebbles
        // and specials.
        dropped = true;
		++dropWave;
	}
}
