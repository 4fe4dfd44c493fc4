/*
 * Runs the end-of-puzzle score panel as a sequence of steps that the player advances with
 * Continue. Start fades the panel in, awards the level's coin bonus and decides whether a mission
 * panel is needed. Through BuildAchievementList, it fills up to three slots with jar, achievement
 * and marble unlocks. scoreObject holds the panel on screen; each Continue destroys it and
 * advances state until another panel shows, or until the sequence ends with the milestone puzzle
 * or by leaving the level.
 */
using UnityEngine;
using LANNEVEX;

public class Scoresheet : MonoBehaviour
{
	/// <summary>
	/// Fade level of the whole panel, raised from 0 to 1 by Update.
	/// </summary>
	float alpha = 0;
	public bool winScore = true;	// If the player wins. If not, lose.
	public GameObject numbersObject = null;
	public GameObject missionObject = null;
	public GameObject achievementObject = null;
	public GameObject achievementsLeft1 = null;
	public GameObject achievementsRight1 = null;
	public GameObject achievementsLeft2 = null;
	public GameObject achievementsRight2 = null;
	public GameObject unlockJarObject = null;
	public GameObject unlockMarblesLeft = null;
	public GameObject unlockMarblesRight = null;
	public GameObject finishPuzzlePrefab = null;
	public GameObject scoreObject = null;
	public GameObject embelishUpObject = null;
	public GameObject embelishDownObject = null;
	/// <summary>
	/// Slots chosen by BuildAchievementList, in display order; null when nothing was chosen.
	/// </summary>
	public GameObject[] objList = null;
	public AutoAlign align = null;
	/// <summary>
	/// Step reached by Continue: 1 is missions, 2 is mission rewards, 3 is achievements, and
	/// anything higher ends the sheet.
	/// </summary>
	public int state = 0;

	// Use this for initialization
	void Start()
	{
		Utils.SetAlphaColor(gameObject, alpha, true);
		if (GetComponent<AutoScalar>())
			GetComponent<AutoScalar>().SetBaseline();//set this in start to make the scale on game on not the scale when we instantiate the panel in level manager
		
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.PuzzleComplete, 1.0f, AudioManager.AudioPriority.High);
		// Moves the panel far off to the side; Update resets its local position to zero every
		// frame.
		gameObject.transform.position = Vector3.right * 10000.0f;
        scoreObject = numbersObject;

		// True when any active mission is completed; only then is the mission panel kept.
		bool showMissions = false;
		MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem item) {
			if (item.IsCompleted)
				showMissions = true;
			return true;
			});
		
		if (!showMissions)
            Object.DestroyObject(missionObject);
        else
		{
			Utils.SetAlphaColor(missionObject, alpha, true);
			// Kept hidden until Continue reaches state 1.
			missionObject.SetActive(false);
		}

		// Build achievements
		BuildAchievementList();
		
        // Take focus
        GuiManager.Instance.SetModalOwner(gameObject);

		// Give the player some coins! The amount that the player gets is specified in the LevelState object,
		// as is determined in the Game Balance spreadsheet.
		GameState.Coins += LevelState.Instance.CoinBonus;
		// The same bonus is recorded in statistics and added to the progress of five coin
		// missions.
		Statistics.Instance.Incr("CoinsCollected", LevelState.Instance.CoinBonus);
		BRAVONORMissions.Collect1000Coins.ProgressCount += LevelState.Instance.CoinBonus;
		BRAVONORMissions.Collect100CoinsInGame.ProgressCount += LevelState.Instance.CoinBonus;
		BRAVONORMissions.Collect200Coins.ProgressCount += LevelState.Instance.CoinBonus;
		BRAVONORMissions.Collect500Coins.ProgressCount += LevelState.Instance.CoinBonus;
		BRAVONORMissions.Collect50CoinsInGame.ProgressCount += LevelState.Instance.CoinBonus;

        // This reset is needed because BuildAchievementList reassigns scoreObject while placing
        // slots, and the first Continue must destroy the numbers panel.
        scoreObject = numbersObject;
    }

    /// <summary>
    /// Destroys obj unless BuildAchievementList placed it in objList, which removes the slots that
    /// went unused.
    /// </summary>
    private void ValidateObject(GameObject obj)
    {
        bool match = false;
        for (int i=0; i<objList.Length; i++)
        {
            if (objList[i] == obj)
            {
                match = true;
                break;
            }
        }
        if (!match)
        {
            DestroyObject(obj);
        }
    }

    // Build the list of marbles, achievements, etc
    private void BuildAchievementList()
    {
        // Counts one item for a pending jar unlock, one for a pending marble unlock and one for
        // each recently awarded achievement.
        int items = 0;
        bool showJars = GameDB.Instance.JarUnlock && !GameDB.Instance.IsJarUnlocked;
        objList = null;

        if (showJars)
            items++;
        
        bool showMarbles = GameDB.Instance.MarbleUnlock && !GameDB.Instance.IsMarbleUnlocked;
        if (showMarbles)
            items++;
        
        bool achievements = false;
        AchievementManager.Instance.EnumerateAchievements(delegate(AchievementItem item) {
            if (item.IsAwarded && item.IsRecentlyAwarded) {
                achievements = true;
                items++;
            }
        });
        
        // With nothing to show, every slot and both embellishments are removed and objList stays
        // null, so Continue skips the achievements step.
        if (items == 0)
        {
            DestroyObject(achievementsLeft1);
            DestroyObject(achievementsLeft2);
            DestroyObject(achievementsRight1);
            DestroyObject(achievementsRight2);
            DestroyObject(unlockMarblesLeft);
            DestroyObject(unlockMarblesRight);
            DestroyObject(unlockJarObject);
            DestroyObject(embelishUpObject);
            DestroyObject(embelishDownObject);
            return;
        }
        else if (items > 3)
            items = 3;

        objList = new GameObject[items];

        // Placement alternates sides, starting on the left; each placed item flips the side.
        bool left = true;
        int index = 0;
        if (showJars)
        {
            scoreObject = unlockJarObject;
            scoreObject.GetComponent<ScoresheetUnlockJars>().SelectJar(GameDB.Instance.JarUnlockIndex);
            
            Vector3 pos = scoreObject.transform.localPosition;
            pos.z -= 1.0f;
            scoreObject.transform.localPosition = pos;
            
            objList[index++] = scoreObject;
            left = !left;
            
            // This is the critical moment when to unlock the jar for this player.
            GameDB.Instance.IsJarUnlocked = true;
        }
        if (achievements)
        {
            // Counts achievements placed: the first two use the Left1/Right1 slots and later ones
            // use Left2/Right2. Without a jar, three achievements go to Left1, Right1 and Left2;
            // with the jar on the left, two achievements go to Right1 and then Left1.
            int i = 0;
            AchievementManager.Instance.EnumerateAchievements(delegate(AchievementItem item) {
                // index < 3 keeps placement within objList, whose length is capped at 3.
                if (item.IsAwarded && item.IsRecentlyAwarded && index < 3) {
                    if (left)
                        scoreObject = (i < 2) ? achievementsLeft1 : achievementsLeft2;
                    else
                        scoreObject = (i < 2) ? achievementsRight1 : achievementsRight2;
                    
                    i++;
                    
                    scoreObject.GetComponent<ScoresheetAchievements>().SetAchievement(item);
                    
                    objList[index++] = scoreObject;
                    left = !left;
                }
                // Cleared for every enumerated achievement, placed or not, so none is counted
                // again on a later scoresheet.
                item.IsRecentlyAwarded = false;
            });
        }
        // Marbles get a slot only if the jar and the achievements left one free.
        if (showMarbles && index < 3)
        {
            if (left)
                scoreObject = unlockMarblesLeft;
            else
                scoreObject = unlockMarblesRight;
            
            scoreObject.GetComponent<ScoresheetMarbles>().UnlockMarbles(GameDB.Instance.MarbleUnlockIndex);
            
            objList[index++] = scoreObject;
            left = !left;
        }
        // The marble unlock is recorded whenever it was pending, whether or not a slot was free at
        // the check above.
        if (showMarbles)
        {
            GameDB.Instance.IsMarbleUnlocked = true;
        }
        
        ValidateObject(achievementsLeft1);
        ValidateObject(achievementsLeft2);
        ValidateObject(achievementsRight1);
        ValidateObject(achievementsRight2);
        ValidateObject(unlockMarblesLeft);
        ValidateObject(unlockMarblesRight);
        ValidateObject(unlockJarObject);
        
        // -- Align --
        align.AlignItems();
        // The achievement panel stays hidden until Continue reaches state 3.
        achievementObject.SetActive(false);
    }

    public void Continue()
    {
        // The loop below relies on scoreObject reading null after this call, so the current panel
        // gets replaced.
        Utils.DestroyObject(ref scoreObject);
        
        // Each pass advances state. A step that shows a panel sets scoreObject, which ends the
        // loop until the next Continue. A step that shows nothing leaves it null, so the next step
        // runs in the same call.
        while (scoreObject == null)
        {
            state++;
            switch (state)
            {
            // show missions
            case 1:
                // missionObject was destroyed in Start when no mission was completed, in which
                // case this step shows nothing.
                if (missionObject != null)
                {
                    numbersObject.SetActive(false);
                    missionObject.SetActive(true);
                    scoreObject = missionObject;
                }
                break;
            // trade missions
            case 2:
                // This step never shows a panel, so the same call always goes on to state 3.
                scoreObject = null;

                // grab all completed missions
                MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem item) {
                    if (item.IsActive && item.IsCompleted) {
                        // Reward per completed mission is 25 coins for Beginner, 50 for Medium and
                        // 75 for Hard, added both to the total and to this level's earnings; other
                        // difficulties add nothing.
                        switch (item.Difficulty) {
                        case MissionItem.DifficultyType.Beginner:
                            GameState.Coins += 25;
                            LevelState.Instance.CoinsEarned += 25;
                            break;
                        case MissionItem.DifficultyType.Medium:
                            GameState.Coins += 50;
                            LevelState.Instance.CoinsEarned += 50;
                            break;
                        case MissionItem.DifficultyType.Hard:
                            GameState.Coins += 75;
                            LevelState.Instance.CoinsEarned += 75;
                            break;
                        }
                        // Deactivating the mission frees a place among the active missions for the
                        // refill below.
                        item.IsActive = false;
                    }
                    return true;
                });

                // put new missions in their place
                while (MissionManager.Instance.GetNumActiveMissions() < 3)
                {
                    // Refills active missions up to three, stopping early when GetNextMission
                    // returns null; new missions start on hold.
                    MissionItem nextmission = MissionManager.Instance.GetNextMission();
                    if (nextmission == null) break;
                    nextmission.IsActive = true;
                    nextmission.IsOnHold = true;
                }
                break;
            // achievements
            case 3:
                {
                    scoreObject = null;
                    if (objList != null && objList.Length > 0)
                    {
                        // Activates the slots and leaves scoreObject on the last non-null one.
                        foreach (GameObject item in objList)
                        {
                            item.SetActive(true);
                            if (item != null)
                                scoreObject = item;
                        }
                    }
                    else
                        break;
                    
                    // Switches the panel from numbers to achievements and removes the
                    // embellishments for good.
                    if (achievementObject != null)
                        achievementObject.SetActive(true);
                    
                    if (numbersObject != null)
                        numbersObject.SetActive(false);
                    
                    if (embelishUpObject != null)
                        embelishUpObject.SetActive(false);
                    
                    if (embelishDownObject != null)
                        embelishDownObject.SetActive(false);
                    
                    Object.DestroyObject(embelishUpObject);
                    Object.DestroyObject(embelishDownObject);
                    
                    align.AlignItems();
                    break;
                }
            default:
                // Reached after the last step. A milestone shows the finish puzzle under the game
                // center object. Otherwise modal focus is released and play returns to the main
                // menu in free-style mode, or to the map.
                if (GameDB.Instance.IsMilestone)
                {
                    // Show the puzzle
                    Utils.InstantiateAsChild(finishPuzzlePrefab, Vector3.zero, DropController.Instance.gameCenterObject, false);
                    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ShowColoredPuzzle, 1.0f, AudioManager.AudioPriority.High);
                }
                else
                {
                    // Go back
                    GuiManager.Instance.SetModalOwner(null);
                    BRAVONORMissions.UpdateMissionList();
                    if (GameDB.Instance.IsFreeStylePlay)
                        LevelLoader.LoadMainMenu();
                    else
                        LevelLoader.LoadMap1();
                }
                // regardless, this scoresheet is done
                DestroyObject(gameObject);
                // The return is needed because scoreObject is still null and the loop would
                // otherwise keep advancing state.
                return;
            }
        }
    }
	
	/// <summary>
	/// Pins the panel at local zero and fades it in at 2 per second, so going from 0 to 1 takes
	/// half a second; with a deltaTime of 0.1, alpha goes 0, 0.2, 0.4 and so on.
	/// </summary>
	void Update()
	{
		// Position fixup
		gameObject.transform.localPosition = Vector3.zero;
		
		// Fade in
		if (Mathf.Approximately(alpha, 1.0f))
			return;
		alpha = Mathf.Clamp01 (alpha + Time.deltaTime * 2.0f);
		Utils.SetAlphaColor (gameObject, alpha, true);
	}
}
