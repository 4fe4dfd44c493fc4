/*
 * Animates the mission panel after a mission is completed. The first completed viewer slides
 * right, and the viewers after it move up one slot. A callback then refills that viewer with the
 * next mission, and the viewer slides into the last slot. A final callback rotates the missions
 * array so its order matches the new layout. Steps are queued on the MultiStateAnimation at
 * accumulated start times, and the animation begins only if a completed mission was found.
 */
using UnityEngine;

public class GameStartDlg : MonoBehaviour {

    public MultiStateAnimation animationController;
    public MissionViewer[] missions;

    private void NextView(object o)
    {
        // This is the index that UpdateMissionList passed when it queued the callback.
        int viewID = (int)o;

        MissionItem item = MissionManager.Instance.GetNextMission();
        item.IsActive = true;
        item.IsOnHold = true;

        missions[viewID].SetupMissionItem(item);
    }

    private void SwapMissions(object o)
    {
        int viewID = (int) o;

        MissionViewer swap = missions[viewID];

        // Viewers after viewID shift up one slot, and the removed viewer goes last. With A, B, C
        // and viewID 0, the order becomes B, C, A.
        int i = viewID;
        
        // Skip the last view
        for(; i<missions.Length-1; ++i)
        {
            missions[i] = missions[i+1];
        }

        missions[missions.Length-1] = swap;

        // Renumbers every viewer so its missionID matches its new array position.
        for (i = 0; i < missions.Length; ++i)
        {
            missions[i].missionID = i;
        }
    }

    public void UpdateMissionList()
    {
        // Only steps whose AddAnimation result is added to time push back the start of later
        // steps. The others share their start time with the next step.
        float time = 0;
        bool missionsComplete = false;
        for (int i = 0; i < missions.Length; ++i)
        {
            if (missions[i] == null)
                continue;

            if (missions[i].item == null)
                continue;

            if (!missions[i].item.IsCompleted)
                continue;

            missionsComplete = true;

            animationController.AddAnimation(time, new MSA_PlayAudio(GameAudio.SoundEffect.MissionComplete, 1, AudioManager.AudioPriority.High));
            time += 0.75f;

            // Start Animation
            time += animationController.AddAnimation(time, new MSA_Move(missions[i].gameObject, missions[i].gameObject.transform.localPosition,
                    missions[i].gameObject.transform.localPosition + Vector3.right * 28, true, 0.5f));


            // Each later viewer moves to the position the viewer above it has at queue time, and
            // all of these moves start together.
            for (int j = i; j < missions.Length - 1; ++j)
            {
                animationController.AddAnimation(time, new MSA_Move(missions[j + 1].gameObject,
                    missions[j + 1].gameObject.transform.localPosition,
                    missions[j].gameObject.transform.localPosition, true, 0.5f));
            }

            time += animationController.AddAnimation(time, new MSA_Callback(NextView, i));

            // The refilled viewer enters from 28 units right of the last slot and settles into
            // that slot.
            time += animationController.AddAnimation(time, new MSA_Move(missions[i].gameObject,
                    missions[missions.Length - 1].gameObject.transform.localPosition + Vector3.right * 28,
                    missions[missions.Length - 1].gameObject.transform.localPosition, true, 1f));

            animationController.AddAnimation(time, new MSA_PlayAudio(GameAudio.SoundEffect.NewMission, 1, AudioManager.AudioPriority.High));

            // This is queued after NextView, so NextView's index still points at the completed
            // viewer before the array is rotated.
            time += animationController.AddAnimation(time, new MSA_Callback(SwapMissions, i));
            // Only one completed mission is animated per call.
            break;
        }

        if (missionsComplete)
            animationController.BeginAnimation();
    }

}
