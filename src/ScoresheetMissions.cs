/*
 * Plays the end-of-level mission sequence. For each completed mission shown, it fades in a
 * checkmark, pays coins, slides that viewer out, shifts the other viewers up, loads the next
 * mission into the freed viewer and slides it into the last slot. BuildAnimationSequence queues
 * one completed mission at a time on the MultiStateAnimation timeline and ends by queuing itself
 * again, after SwapMissions has rotated the viewer array to match the new on-screen order. The
 * chain stops when a pass finds no completed item, because nothing is started then. Update starts
 * the first pass once.
 */
using UnityEngine;

public class ScoresheetMissions : MonoBehaviour
{
    public MultiStateAnimation animationController;

    /// <summary>
    /// Viewers in on-screen order, top slot first; SwapMissions reorders this array as viewers
    /// move.
    /// </summary>
    public MissionViewer[] missions;

    public LocalizeText coinCounter;

    public GameObject flashPrefab;
    public GameObject flashLocation1;
    public GameObject flashLocation2;

    private void NextView(object o)
    {
        // The viewer slot arrives boxed as the callback argument.
        int index = (int)o;

        MissionItem item = MissionManager.Instance.GetNextMission();

        Utils.Log("Do the next view " + item.Title + " completed: " + item.IsCompleted);

        // The new item is marked active and on hold, and the finished item inactive, before the
        // viewer is set up with the new item.
        item.IsActive = true;
        item.IsOnHold = true;
        missions[index].item.IsActive = false;

        missions[index].SetupMissionItem(item);
    }

	private void AddCoins( object o ){
		// Coins go to the player total, the level bonus and earned counts, the statistics and each
		// coin-collecting mission's progress, and the counter text is rebuilt to show the new
		// total.
		int coins = (int)o;
		GameState.Coins += coins;
		LevelState.Instance.CoinBonus += coins;
		LevelState.Instance.CoinsEarned += coins;
		coinCounter.RebuildText();
		Statistics.Instance.Incr("CoinsCollected",coins);		
		BRAVONORMissions.Collect1000Coins.ProgressCount+=coins;
		BRAVONORMissions.Collect100CoinsInGame.ProgressCount+=coins;
		BRAVONORMissions.Collect200Coins.ProgressCount+=coins;
		BRAVONORMissions.Collect500Coins.ProgressCount+=coins;
		BRAVONORMissions.Collect50CoinsInGame.ProgressCount+=coins;
	}
	
	private void SwapMissions( object o ){
		int startIndex = (int)o;
		MissionViewer tmp = missions[ startIndex ];
		// Rotates left from startIndex: [A,B,C,D] with startIndex 1 becomes [A,C,D,B], matching
		// the move of viewer startIndex to the last slot.
		for( int i = startIndex; i < missions.Length - 1; ++i ){
			missions[i] = missions[i+1];
		}
		missions[missions.Length-1] = tmp;
	}

    private void BuildAnimationSequence(object obj)
    {
        // Start time of the next queued step; steps whose AddAnimation result is not added to
        // animTime overlap with the steps that follow.
        float animTime = 1.0f;
        bool beginAnimation = false;

        Utils.Log("Request to build animation sequence for mission viewer");

        animationController.ResetAnimations();

        // Only the first completed item in array order is queued per pass; the break below ends
        // the loop, and later completed items are handled by the pass queued at the end.
        for (int i = 0; i < missions.Length; ++i)
        {
            if(missions[i] == null)
                continue;

            missions[i].InitMissionViewer();

            if (missions[i].item == null)
            {
                Utils.Log("The mission item is not available on the mission viewer");
            }
            else if (missions[i].item.IsCompleted)
            {
                // after this one we'll transition to the next animation frame.
                // We want to trigger our completion animation first.
                // this will fade the checkmark in
                if (missions[i].item.IsOnHold)
                {
                    Utils.LogError("Item " + missions[i].item.Title + " is both completed and on hold");
                }
                Utils.Log("Beginning animation sequence on " + missions[i].item.Title);
                beginAnimation = true;
                animationController.AddAnimation(animTime, new MSA_ActivateGameObject(missions[i].checkmarkImage, true));

                // The value AddAnimation returns is added to animTime, so later steps start after
                // the fade.
                animTime += animationController.AddAnimation(animTime, new MSA_Fade(missions[i].checkmarkImage, 0.0f, 1.0f, 0.25f));
                animationController.AddAnimation(animTime, new MSA_PlayAudio(GameAudio.SoundEffect.MissionComplete, 1.0f, AudioManager.AudioPriority.High));
				// Pays 25, 50 or 75 coins for Beginner, Medium or Hard; any other difficulty pays
				// nothing.
				switch(missions[i].item.Difficulty){
				case MissionItem.DifficultyType.Beginner:
					animationController.AddAnimation(animTime, new MSA_Callback(new EventCallback(AddCoins),25));
					break;
				case MissionItem.DifficultyType.Medium:
					animationController.AddAnimation(animTime, new MSA_Callback(new EventCallback(AddCoins),50));
					break;
				case MissionItem.DifficultyType.Hard:
					animationController.AddAnimation(animTime, new MSA_Callback(new EventCallback(AddCoins),75));
					break;
				}
				animationController.AddAnimation(animTime, new MSA_Instantiate(flashPrefab,flashLocation1.transform.position));
                // The second flash starts 0.1 after the first.
                animationController.AddAnimation(animTime + 0.1f, new MSA_Instantiate(flashPrefab,flashLocation2.transform.position));
                // Leaves one time unit after the checkmark before the viewer slides out.
                animTime++;

                // then we fade out and move to the right
                animTime += animationController.AddAnimation(animTime, new MSA_Move(missions[i].gameObject,
                    missions[i].gameObject.transform.localPosition, missions[i].gameObject.transform.localPosition + Vector3.right * 0.1f,true, 0.5f));
                // let's get rid of the checkmark now
                animationController.AddAnimation(animTime, new MSA_ActivateGameObject(missions[i].checkmarkImage, false));

                // Each following viewer moves into the slot above it, using positions read now,
                // while the sequence is being built.
                for (int j = i; j < missions.Length - 1; ++j)
                {
                    if (missions[j] != null && missions[j + 1] != null)
                    {
                        animationController.AddAnimation(animTime, new MSA_Move(missions[j + 1].gameObject,
                            missions[j + 1].gameObject.transform.localPosition,
                            missions[j].gameObject.transform.localPosition, true, 0.5f));
                    }
                }

                // at this point we need to do the item replacement.
                animTime += animationController.AddAnimation(animTime, new MSA_Callback(new EventCallback(NextView), i));
                 
                // Viewer i, now showing the next mission, slides in from just right of the last
                // slot into that slot.
                animTime += animationController.AddAnimation(animTime, new MSA_Move(missions[i].gameObject,
                     missions[missions.Length - 1].gameObject.transform.localPosition + Vector3.right * 0.2f,
                    missions[missions.Length - 1].gameObject.transform.localPosition, true, 1.0f));
                animationController.AddAnimation(animTime, new MSA_PlayAudio(GameAudio.SoundEffect.NewMission, 1.0f, AudioManager.AudioPriority.High));

				// swap the mission object so we correctly intialize from here forward
				animTime += animationController.AddAnimation(animTime, new MSA_Callback(new EventCallback(SwapMissions),i));
                // Queued after SwapMissions so the next pass sees the rotated array.
                animationController.AddAnimation(animTime+0.1f, new MSA_Callback(new EventCallback(BuildAnimationSequence), i));
				
                break;
            }
        }
        // Nothing is started when no completed item was found, which ends the chain of passes.
        if (beginAnimation)
        {
            animationController.BeginAnimation();
        }
    }

    private void Start()
    {
        // Counts each mission that is both active and completed into the MissionsCompleted
        // statistic; the delegate returns true for every item.
        MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem item)
        {
            if (item.IsActive && item.IsCompleted)
            {
                Statistics.Instance.Incr("MissionsCompleted", 1);
            }
            return true;
        });
    }
	
    /// <summary>
    /// Lets Update call BuildAnimationSequence only on its first frame.
    /// </summary>
    private bool first = true;

    private void Update()
    {
        if (first)
        {
            BuildAnimationSequence(null);
            first = false;
        }
    }
}
