/*
 * Holds the per-level state of one game: timer, score and bonuses, power wheel charges, drop and
 * match counters, and the jar and puzzle objects in the scene. Awake publishes the component as
 * Instance. Start builds the jar and puzzle, takes counter baselines and resets per-game missions.
 * BeginNewGame starts the clock, charges provisions and snapshots powerups. Update advances
 * gameTime while play runs, drives the countdown sound and runs queued timed events, which
 * IncrPowerWheel and DelayFreeBall use to delay their effects. On a win, EndTheGame computes
 * bonuses and coins and updates statistics, missions, achievements and leaderboards; on a loss it
 * may roll powerups back.
 */
using UnityEngine;
using System.Text;

public class LevelState : MonoBehaviour {

    private static LevelState s_state;

    /// <summary>
    /// Seconds per level; Start overwrites it from GameDB.
    /// </summary>
    public float levelDuration = 240.0f;
    public float hourglassCharge = 60.0f;
    public float gameTime;
    /// <summary>
    /// Displayed charges; counted as charged at maxPowerWheelCharges.
    /// </summary>
    public int powerWheelCharges;
    /// <summary>
    /// Charges used for the end-of-game bonus, capped at 8 by PowerWheelTrueCharge.
    /// </summary>
    public int realPowerWheelCharges;
    public int maxPowerWheelCharges = 4;
    public int score;
    public int scoreMultiplier = 1;

    private bool gameStarted = false;

    public GameObject showAchievementPrefab;

    public GameObject[] JarPrefabs;
    public GameObject[] JarColliderPrefabs;
    public GameObject[] PuzzlePrefabs;
    public GameObject puzzleCenter;

	private EventList eventList;
    public bool ballsDropping;
    private bool gameOver;
    /// <summary>
    /// GamePercentRemaining captured at a win, so it stays fixed afterwards.
    /// </summary>
    private float gameOverTimePercent;
    private int dropCount;
    private int matchCount;
    /// <summary>
    /// Before a win these hold the Match4/Match5 totals seen at Start; EndTheGame replaces them
    /// with this game's gain.
    /// </summary>
    private int match4Count;
    private int match5Count;
    private int powerBonus;
    private int timeBonus;
    private bool didUsePowerWheel = false;
    private bool didUsePowerup = false;
	/// <summary>
	/// Powerup stocks taken by SnapshotPowerups and restored on a loss.
	/// </summary>
	private int startHourglass;
	private int startBomb;
	private int startLightning;
	private int startFire;
    private int coinBonus = 0;
    private int coinsEarned;
    private int electroCount;
    private int unlockCount;
    private int thawCount;
    /// <summary>
    /// Set only in Race mode; it makes the game timed even when unlimited time is on.
    /// </summary>
    private bool timedGame;
    private GameObject currentJar;
    private GameObject currentJarCollider;
    /// <summary>
    /// Setting isJarOverride makes the next Update rebuild the jar from jarOverride and clear the
    /// flag.
    /// </summary>
    public int jarOverride;
    public bool isJarOverride;

    public static LevelState Instance
    {
        get { return LevelState.s_state;  }
    }

    public bool IsGameStarted
    {
        get { return gameStarted; }
    }

    public bool IsTimeUp
    {
        get {
            // Always false until BeginNewGame runs.
            if(!gameStarted)
                return false;

            return this.gameTime >= this.levelDuration;
        }
    }

    public int LightningBlastCount
    {
        get { return this.electroCount; }
        set { this.electroCount = value; }
    }
    public int ThawCount
    {
        get { return this.thawCount; }
        set { this.thawCount = value; }
    }
    public int UnlockCount
    {
        get { return this.unlockCount; }
        set { this.unlockCount = value; }
    }

    public int CoinsEarned
    {
        get { return this.coinsEarned; }
        // Each assignment, including the += in EndTheGame, is also offered as a "MostCoinsInGame"
        // high.
        set
        {
            coinsEarned = value;
            Statistics.Instance.RecordHigh("MostCoinsInGame", value);
        }
    }

    public float GameDuration
    {
        get { return this.levelDuration; }
        set { this.levelDuration = value; }
    }

    public float HourglassTimeBoost
    {
        get { return this.hourglassCharge; }
    }

    public int ScoreMultiplier
    {
        get { return this.scoreMultiplier; }
        set { this.scoreMultiplier = value; }
    }

    public bool IsBallsDropping
    {
        get { return ballsDropping; }
        set { ballsDropping = value; }
    }

	public int Score
	{
		get { return this.score; }
		// Negative values clamp to 0.
		set { this.score = Mathf.Clamp(value, 0, int.MaxValue);  }
	}

	public float GameTime
	{
		// Reads 0 and ignores writes until BeginNewGame has run.
		get { return gameStarted ? this.gameTime : 0; }
		set { if (gameStarted) this.gameTime = value; }
	}

    public void UsePowerWheel()
    {
        // A used wheel blocks the zen marble and the DontUsePowerWheel mission at a win.
        didUsePowerWheel = true;
        BRAVONORMissions.UsePowerWheel.ProgressCount++;
        Utils.Log("UsePowerWheel: " + PowerWheelFullPercentage);

        // True only at 8 or more charges, where PowerWheelFullPercentage clamps to 1.
        if (Mathf.Approximately(PowerWheelFullPercentage, 1.0f))
        {
            BRAVONORMissions.UsePowerWheelFull.Incr();
        }

        PowerUser.Instance.Count++;
        Statistics.Instance.Incr("PowerUsed", 1);
    }

    public bool IsTimeLow
    {
        get {
            if (!gameStarted) return false;
            if (!IsTimedGame) return false;
            // With unlimited time outside Race this stays false; otherwise it is true under 45
            // seconds left.
            return GameTimeRemaining < 45.0f;
        }
    }

    public bool IsTimedGame
    {
        get {
            if (timedGame)
                return true;

            return !GameState.IsUnlimitedTime.Value;
        }
    }

    public float GamePercentRemaining
    {
        get {
            if (this.gameOver)
                return this.gameOverTimePercent;

            // A zero duration or an unstarted game reads as full. Otherwise 60 of 240 seconds gone
            // gives 0.75, and the value goes below 0 once gameTime passes levelDuration.
            if (this.levelDuration == 0.0f || !gameStarted)
                return 1.0f;
            
            return Mathf.Min(1.0f,  1.0f - this.gameTime / this.levelDuration);
        }
    }

    public float PowerWheelFullPercentage
    {
        // Scaled to 8 charges rather than maxPowerWheelCharges: with the default max of 4, 4
        // charges read 0.5 here and 1.0 in PowerWheelPercentage.
        get { return Mathf.Clamp01(LevelState.Instance.PowerWheelCharges / 8.0f); }
    }

    public float PowerWheelPercentage
    {
        get {
            return Mathf.Clamp01((float)this.powerWheelCharges / this.maxPowerWheelCharges);
        }
    }

    public int PowerWheelCharges
    {
        get { return this.powerWheelCharges; }
        set {
            // The sound and tutorial step fire only on the move from below max to at or above it,
            // not on each set while charged.
            if (value >= this.maxPowerWheelCharges && this.powerWheelCharges < this.maxPowerWheelCharges)
            {
                GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ChargePowerWheel, 1.0f, AudioManager.AudioPriority.High);
                if (BRAVONORTutorials.Instance.tutorialUsePowerWheel.IsCompleted == false)
                {
                    TutorialManager.Instance.FindNextItem();
                }
            }

            this.powerWheelCharges = value;
            // Lowering the displayed charges pulls the true charge down with them; raising them
            // does not lift it.
            if (this.powerWheelCharges < this.realPowerWheelCharges)
                this.realPowerWheelCharges = this.powerWheelCharges;
        }
    }

    public int PowerWheelTrueCharge
    {
        get { return this.realPowerWheelCharges; }
        // Capped at 8, the same limit the power bonus uses.
        set { this.realPowerWheelCharges = Mathf.Min(value, 8); }
    }

    public bool IsPowerWheelCharged
    {
        get {
            return this.powerWheelCharges >= this.maxPowerWheelCharges;
        }
    }

    public bool UsedPowerUp
    {
        get { return this.didUsePowerup; }
        set { this.didUsePowerup = value; }
    }

    public void IncrDropCounter()
    {
        ++this.dropCount;
        // A new drop clears the powerup flag so later matches count again.
        this.didUsePowerup = false;
        Statistics.Instance.Incr("Dropped", 1);
        BRAVONORMissions.Drop20MarblesInGame.Incr();
        BRAVONORMissions.Drop50MarblesInGame.Incr();
        BRAVONORMissions.Drop100MarblesInGame.Incr();
        BRAVONORMissions.Drop200Marbles.Incr();
        BRAVONORMissions.Drop500Marbles.Incr();
        BRAVONORMissions.Drop1000Marbles.Incr();
    }

    public void IncrMatchCounter()
    {
        // If game isn't running or we used a powerup, don't increment counter.
        if (!gameStarted) return;
        if (didUsePowerup) return;

        ++this.matchCount;
        Statistics.Instance.Incr("Matches", 1);
    }

    public int MatchPercentage()
    {
        if (dropCount == 0)
            return 0;

        // Integer percent, truncated and capped at 100: 7 matches over 20 drops gives 35.
        return Mathf.Min(100, (int)(100.0f * ((float)matchCount / dropCount)));
    }

    public int PowerWheelBonus
    {
        get { return powerBonus; }
    }

    public int TimeBonus
    {
        get { return timeBonus; }
    }

    public int TotalScore
    {
        get { 
            // timeBonus and powerBonus stay 0 until a win sets them.
            return score + timeBonus + powerBonus;
        }
    }

    public int DropCount
    {
        get { return dropCount; }
    }

    public int Match4Count
    {
        get { return match4Count; }
    }

    public int Match5Count
    {
        get { return match5Count; }
    }

    public float GameTimeRemaining
    {
        get {
            // Unlimited time outside Race reports a constant 1000 seconds, which keeps IsTimeLow
            // false and the countdown off.
            if(GameState.IsUnlimitedTime.Value == true && timedGame == false)
                return 1000.0f;

            return this.levelDuration - this.gameTime; 
        }
    }

    public int CoinBonus
    {
        get { return coinBonus; }
        set {
            coinBonus = value;
        }
    }

    public int GameBonusRemaining
    {
        get {
            // Uses GameDB's duration rather than levelDuration and never goes negative: 30 seconds
            // left gives 300.
            int secondsLeft = (int)Mathf.Max(GameDB.Instance.LevelDuration - gameTime, 0);
            return secondsLeft * 10;
        }
    }

    public void EndTheGame(bool gameWon)
    {
        // Guards only repeat wins; a loss returns before gameOver is set, so the method can run
        // again afterwards.
        if (this.gameOver == true)
            return;

        if (gameWon == false)
        {
            // Roll back any powerups he may have won since he'll receive those again when he retries.
            if (!Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing))
            {
                // Reached only without in-app purchasing; stocks return to the SnapshotPowerups
                // values.
                GameState.PowerupFire = startFire;
                GameState.PowerupBombs = startBomb;
                GameState.PowerupHourglass = startHourglass;
                GameState.PowerupLightning = startLightning;

            }

            return;

        }

        // This just tells us to not bring up certain modal dialogs demanding assistance from the player.
        GameState.Instance.DidUserPlayThisSession = true;

        // We need this to award coins at the end
        this.gameOverTimePercent = this.GamePercentRemaining;

        // These are outputs from the level name-plate
        match4Count = Match4.Instance.Count - match4Count;
        // Subtracting the Start baseline leaves this game's count: a total of 12 at Start and 15
        // now gives 3.
        match5Count = Match5.Instance.Count - match5Count;

        // Add in time bonus
        int secondsLeft = (int)Mathf.Max(GameDB.Instance.LevelDuration - gameTime, 0);
        // 50 points per whole second left: 40.7 seconds truncates to 40 and gives 2000.
        timeBonus = secondsLeft * 50;

        // Add in power wheel charges bonus
        powerBonus = Mathf.Min(realPowerWheelCharges, 8) * 625;

        // Add in zen marble
        if (didUsePowerWheel == false)
            ZenMarbles.Instance.Count++;

        // Increase "Score 5000" counter
        if (this.TotalScore >= 5000)
        {
            Score5000.Instance.Count++;
        }

        if(this.TotalScore >= 8000)
        {
            BRAVONORMissions.Score8k.Incr();
        }

        // Record statistics
        Statistics.Instance.RecordHigh("BestElectro", LightningBlastCount);
        Statistics.Instance.RecordHigh("BestBomb", UnlockCount);
        Statistics.Instance.RecordHigh("BestThaw", ThawCount);

        // Award coins, record game score in level db, check for achievements
        GameDB.Instance.LevelScore = this.TotalScore;

        // One coin per 285 points of total score, at most 300: a total of 10000 gives 35, and the
        // cap is reached from 85500.
        coinBonus = Mathf.Min(this.TotalScore / 285, 300);
        LevelState.Instance.CoinsEarned += coinBonus;


        // Zero whenever the whole seconds left truncate to 0.
        if (this.TimeBonus == 0)
            BRAVONORMissions.RunOutOfTime.Incr();
        
        // Games of 10 seconds or less are kept out of the fastest-game record.
        if (this.GameTime > 10.0f)
        {
            Utils.Log("Recording fastest game: " + GameTime);
            Statistics.Instance.RecordLow("FastestGame", GameTime);
        }

        Statistics.Instance.RecordHigh("HighestScore", this.TotalScore);
        // Drop records count only games with more than three drops.
        if (this.dropCount > 3)
        {
            Statistics.Instance.RecordHigh("MostDropsOneGame", this.dropCount);
            Statistics.Instance.RecordLow("LeastDropsOneGame", this.dropCount);
        }

        if (GameDB.Instance.IsFreeStylePlay)
        {
            BRAVONORMissions.PlayFreestyle.Incr();
            
            if (IsTimedGame)
                TimeShifter.Instance.Count++;
        }
        Utils.Log("Power Wheel Percentage: " + PowerWheelPercentage + " Did use power wheel: " + didUsePowerWheel );
        // Needs at least half of maxPowerWheelCharges held unused.
        if (didUsePowerWheel == false && PowerWheelPercentage >= 0.5f)
        {
            BRAVONORMissions.DontUsePowerWheel.Incr();
        }

        if (MatchPercentage() >= 50)
        {
            BRAVONORMissions.SuperMatch50.Incr();
            BRAVONORMissions.SuperMatch50_5.Incr();
        }

        // Determine if the player will receive Old Man Irving as a gift.
        if(GameDB.Instance.CurrentLevelIndexAbsolute >= 15)
        {
            // Also granted below, once more than one freestyle game has been won.
            GameDB.Instance.HasOldManIrving = true;
        }

        if (GameDB.Instance.IsFreeStylePlay)
        {
            Statistics.Instance.Incr("NumFreestyle", 1);

            if (Statistics.Instance.GetIntStat("NumFreestyle", 0) > 1)
            {
                GameDB.Instance.HasOldManIrving = true;
            }
        }

        // Check for puzzle achievements / power up
        if (GameDB.Instance.CurrentPuzzleDifficultyLevel == 1)
        {
            // Indices 0–11 each feed one puzzle achievement, and other indices feed none.
            // Difficulty levels 1, 2 and 3 pick the base, Silver and Gold sets.
            switch (GameDB.Instance.GetPuzzleImageIndex)
            {
                case 0: BRAVONORAchievements.KoiPuzzle.Count++; break;
                case 1: BRAVONORAchievements.PandaPuzzle.Count++; break;
                case 2: BRAVONORAchievements.MonkeyKingPuzzle.Count++; break;
                case 3: BRAVONORAchievements.BridgePuzzle.Count++; break;
                case 4: BRAVONORAchievements.PagodaPuzzle.Count++; break;
                case 5: BRAVONORAchievements.PeakPuzzle.Count++; break;
                case 6: BRAVONORAchievements.MonastaryPuzzle.Count++; break;
                case 7: BRAVONORAchievements.VillagePuzzle.Count++; break;
                case 8: BRAVONORAchievements.CastlePuzzle.Count++; break;
                case 9: BRAVONORAchievements.Bridge2Puzzle.Count++; break;
                case 10: BRAVONORAchievements.FishingPuzzle.Count++; break;
                case 11: BRAVONORAchievements.TemplePuzzle.Count++; break;
            }
        }

        if (GameDB.Instance.CurrentPuzzleDifficultyLevel == 2)
        {
            switch (GameDB.Instance.GetPuzzleImageIndex)
            {
                case 0: BRAVONORAchievements.KoiPuzzleSilver.Count++; break;
                case 1: BRAVONORAchievements.PandaPuzzleSilver.Count++; break;
                case 2: BRAVONORAchievements.MonkeyKingPuzzleSilver.Count++; break;
                case 3: BRAVONORAchievements.BridgePuzzleSilver.Count++; break;
                case 4: BRAVONORAchievements.PagodaPuzzleSilver.Count++; break;
                case 5: BRAVONORAchievements.PeakPuzzleSilver.Count++; break;
                case 6: BRAVONORAchievements.MonastaryPuzzleSilver.Count++; break;
                case 7: BRAVONORAchievements.VillagePuzzleSilver.Count++; break;
                case 8: BRAVONORAchievements.CastlePuzzleSilver.Count++; break;
                case 9: BRAVONORAchievements.Bridge2PuzzleSilver.Count++; break;
                case 10: BRAVONORAchievements.FishingPuzzleSilver.Count++; break;
                case 11: BRAVONORAchievements.TemplePuzzleSilver.Count++; break;
            }
        }

        if (GameDB.Instance.CurrentPuzzleDifficultyLevel == 3)
        {
            switch (GameDB.Instance.GetPuzzleImageIndex)
            {
                case 0: BRAVONORAchievements.KoiPuzzleGold.Count++; break;
                case 1: BRAVONORAchievements.PandaPuzzleGold.Count++; break;
                case 2: BRAVONORAchievements.MonkeyKingPuzzleGold.Count++; break;
                case 3: BRAVONORAchievements.BridgePuzzleGold.Count++; break;
                case 4: BRAVONORAchievements.PagodaPuzzleGold.Count++; break;
                case 5: BRAVONORAchievements.PeakPuzzleGold.Count++; break;
                case 6: BRAVONORAchievements.MonastaryPuzzleGold.Count++; break;
                case 7: BRAVONORAchievements.VillagePuzzleGold.Count++; break;
                case 8: BRAVONORAchievements.CastlePuzzleGold.Count++; break;
                case 9: BRAVONORAchievements.Bridge2PuzzleGold.Count++; break;
                case 10: BRAVONORAchievements.FishingPuzzleGold.Count++; break;
                case 11: BRAVONORAchievements.TemplePuzzleGold.Count++; break;
            }
        }

        // Max best score in the puzzle, for any difficulty
        int bestTotalScore = 0;
        // Sums GameDB scores for level indices 0–5, treating a zero score as unplayed. The sum
        // reaches the puzzle's leaderboard only when all six are nonzero.
        bool allLevelsPlayedAtLeastOnce = true;

        for (int i = 0; i < 6; i++)
        {
            int levelScore = GameDB.Instance.GetLevelScore(i);

            if (levelScore == 0)
                allLevelsPlayedAtLeastOnce = false;

            bestTotalScore += levelScore;
        }

        if (allLevelsPlayedAtLeastOnce)
        {
            Leaderboard lb = LeaderboardManager.Instance.FindLeaderboard(GameDB.Instance.CurrentPuzzleName);
            if (lb != null)
                LeaderboardManager.Instance.RecordScores(lb, bestTotalScore);
        }

        BRAVONORAchievements.Play100Games.Count++;
        BRAVONORAchievements.Play200Games.Count++;
        BRAVONORAchievements.Play500Games.Count++;
        BRAVONORAchievements.Play1000Games.Count++;
        BRAVONORAchievements.Play1500Games.Count++;
        BRAVONORAchievements.Play2000Games.Count++;

        // The tutorial resets after a win on the first level while that level is not yet marked
        // completed.
        if (GameDB.Instance.CurrentLevelIndexAbsolute == 0 && !GameDB.Instance.LevelCompleted)
        {
            TutorialManager.Instance.Reset();
        }

        BRAVONORAchievements.VerifyPuzzleStates();

        // Set last, so GamePercentRemaining above was computed live; from here on it returns the
        // captured value.
        this.gameOver = true;
    }

    public void IncrPowerWheel()
    {
        // The charge arrives 3.5 seconds later through eventList, which Start creates. So this
        // method, like DelayFreeBall, needs Start to have run.
        AddTimedEvent(3.5f, new EventCallback(this.IncreasePowerWheelEvent), null);
    }

    public void DelayFreeBall(BallDescriptor ball, float time)
    {
        AddTimedEvent(time, new EventCallback(this.FreeBallEvent), ball);
    }

    private void IncreasePowerWheelEvent(object data)
    {
        // Pre-increment values let missions count only crossings. Example: 3 → 4 charges crosses
        // maxPowerWheelCharges, and 7 → 8 crosses full.
        bool wasCharged = IsPowerWheelCharged;
        float prevPowerPercentage = this.PowerWheelFullPercentage;
        Statistics.Instance.Incr("Charges", 1);
        PowerWheelCharges++;
        PowerWheelTrueCharge++;
        if (IsPowerWheelCharged && !wasCharged)
        {
            Charger.Instance.Count++;
            BRAVONORMissions.ChargePowerWheel.ProgressCount++;
            BRAVONORMissions.PowerTwice.ProgressCount++;
        }
        
        if (Mathf.Approximately(1.0f, this.PowerWheelFullPercentage) &&
            !Mathf.Approximately(1.0f, prevPowerPercentage))
        {
            BRAVONORMissions.ChargePowerWheelFull.ProgressCount++;
        }
        
    }

    private void FreeBallEvent(object data)
    {
		BallDescriptor ball = data as BallDescriptor;
		// Data that is not a BallDescriptor is ignored.
		if (ball != null)
        {
            EffectRenderer.Instance.BeginExplosion(ball.gameObject.transform.position, 20, EffectRenderer.ParticleType.Bubble);

            GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ExplodeMarble, 1.0f, AudioManager.AudioPriority.Normal);

            // Powerup balls fade out toward their powerup position; others are freed at once.
            if (ball.IsPowerUp)
            {
                Utils.Log("Ball zapping a power-up");
                Vector3 direction = ball.PowerupPosition - ball.gameObject.transform.position;

                BallRenderer.Instance.FreeBallFade(ball, direction);
            }
            else
            {
                BallRenderer.Instance.FreeBall(ball);
            }
		}
    }

    public void AddTimedEvent(float timeFromNow, EventCallback callback, object data = null)
    {
        eventList.AddTimedEvent(timeFromNow, callback, data);
    }

	public void SnapshotPowerups()
	{
		// Called from BeginNewGame; these are the values a lost game restores.
		startHourglass = GameState.PowerupHourglass;
		startBomb = GameState.PowerupBombs;
		startLightning = GameState.PowerupLightning;
		startFire = GameState.PowerupFire;
	}

    public void BeginNewGame()
    {
        // Provisions are charged only on the first call. A later call restarts the clock and
        // resnapshots powerups without charging again.
        if (!gameStarted)
        {
            Statistics.Instance.Incr("ProvisionsUsed", GameDB.Instance.NeededProvisions);
            GameState.Instance.TotalProvisions -= GameDB.Instance.NeededProvisions;
        }

		StringBuilder sb = new StringBuilder();
		sb.Append("Level ");
		sb.Append(GameDB.Instance.CurrentPuzzleName);
		sb.Append(" ");
		sb.Append(GameDB.Instance.CurrentLevelIndex);

		// Difficulty 0 adds no suffix, giving labels such as "Level <puzzle> 3" or "Level <puzzle>
		// 3-Silver".
		switch (GameDB.Instance.CurrentPuzzleDifficultyLevel)
		{
		case 0: break;
		case 1: sb.Append("-Standard"); break;
		case 2: sb.Append("-Silver"); break;
		case 3: sb.Append("-Gold"); break;
		}

		Analytics.LogEvent("Levels", sb.ToString(), string.Empty, -1, false);

        int gp = BRAVONORStats.GamesPlayed;
        // Each milestone logs only when the games-played count equals it exactly.
        Analytics.LogEventCond(gp == 1000,  "Stats", "1000 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 750,   "Stats", "750 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 500,   "Stats", "500 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 250,   "Stats", "250 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 150,   "Stats", "150 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 100,   "Stats", "100 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 70,    "Stats", "70 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 50,    "Stats", "50 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 25,    "Stats", "25 games", string.Empty, -1, false);
        Analytics.LogEventCond(gp == 10,    "Stats", "10 games", string.Empty, -1, false);

        this.gameTime = 0;
        this.gameStarted = true;

        this.SnapshotPowerups();
    }

	public void CreateJar(int jar)
	{
        if (this.currentJar)
			Destroy(this.currentJar);

        if (this.currentJarCollider)
			Destroy(this.currentJarCollider);

        // JarPrefabs and JarColliderPrefabs are parallel arrays indexed by jar. The jar is
        // parented to this object's parent, while the collider is instantiated unparented.
        this.currentJarCollider = (GameObject)Instantiate(JarColliderPrefabs[jar]);
        this.currentJar = (GameObject)Instantiate(JarPrefabs[jar]);
        this.currentJar.transform.parent = this.gameObject.transform.parent;
	}

	void Awake()
	{
		// Instance stays null until a LevelState has woken.
		s_state = this;
	}

    void Start()
    {
        int jarIndex = GameDB.Instance.GetJarIndex;

        if (GameState.Instance.PlayMode == GameState.GamePlayMode.Race)
        {
            timedGame = true;
        }
        else
        {
            timedGame = false;
        }

        CreateJar(jarIndex);

		this.eventList = new EventList();

        // Clamped into PuzzlePrefabs' range so any stored image index picks a prefab.
        int imageIndex = Mathf.Clamp(GameDB.Instance.GetPuzzleImageIndex, 0, PuzzlePrefabs.Length - 1);

        this.hourglassCharge = GameDB.Instance.RechargeTime;
        this.GameDuration = GameDB.Instance.LevelDuration;

        GameObject puzzle = Utils.InstantiateAsChild(PuzzlePrefabs[imageIndex], Vector3.zero, puzzleCenter, false);
        puzzle.transform.localScale = Vector3.one;

        // Baselines that EndTheGame subtracts.
        match4Count = Match4.Instance.Count;
        match5Count = Match5.Instance.Count;

        MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem item) {
            item.IsOnHold = false;
            return true;
        });

        // Per-game missions restart from zero each level, and laser missions are enabled only with
        // the laser pointer setting.
        BRAVONORMissions.ConnectPuzzles.ProgressCount = 0;
        BRAVONORMissions.ConnectPuzzles2.ProgressCount = 0;
        BRAVONORMissions.UsePowerWheel.ProgressCount = 0;
        BRAVONORMissions.UsePowerWheelFull.ProgressCount = 0;
        BRAVONORMissions.ChargePowerWheel.ProgressCount = 0;
        BRAVONORMissions.ChargePowerWheelFull.ProgressCount = 0;
        BRAVONORMissions.Drop20MarblesInGame.ProgressCount = 0;
        BRAVONORMissions.Drop50MarblesInGame.ProgressCount = 0;
        BRAVONORMissions.Drop100MarblesInGame.ProgressCount = 0;
        BRAVONORMissions.Collect100CoinsInGame.ProgressCount = 0;
        BRAVONORMissions.Collect50CoinsInGame.ProgressCount = 0;
        BRAVONORMissions.LeaveAtLeast1InJar.ProgressCount = 0;
        BRAVONORMissions.LeaveAtLeast5InJar.ProgressCount = 0;
        BRAVONORMissions.LeaveAtLeast10InJar.ProgressCount = 0;
        BRAVONORMissions.Laser5Times.IsOkToActivate = GameState.Instance.UseLaserPointer;
        BRAVONORMissions.Laser10Times.IsOkToActivate = GameState.Instance.UseLaserPointer;
        BRAVONORMissions.Laser20Times.IsOkToActivate = GameState.Instance.UseLaserPointer;

        TutorialManager.Instance.FindNextItem();
    }

    void Update()
    {
        // The clock stops once DropController reports game over, so gameTime keeps its final
        // value.
        if (this.gameStarted && !DropController.Instance.IsGameOver())
            this.gameTime += Time.deltaTime;

        // Countdown sound under 10 seconds left; it is stopped otherwise and after game over.
        if (GameTimeRemaining < 10.0f && !DropController.Instance.IsGameOver())
        {
            GameAudio.PlaySoundEffect(GameAudio.SoundEffect.TimeCountDown, 1.0f, AudioManager.AudioPriority.High);
        }
        else
        {
            GameAudio.StopCountdownTimer();
        }

        // Runs due events queued through AddTimedEvent.
        eventList.ProcessEventList();

        if (isJarOverride)
        {
            isJarOverride = false;
            CreateJar(jarOverride);
        }
    }
}
