/*
 * Queues a timed sequence on a MultiStateAnimation for the first completed mission card found: a
 * sound, the card sliding out, the cards below moving up, the next mission loading into it, and
 * the card sliding into the bottom slot. Callbacks refill the card and reorder the missions array
 * to match the screen.
 */
using UnityEngine;


public class MissionAnimations : MonoBehaviour
{
	public MultiStateAnimation animationController;
	public MissionViewer[] missions;
	
	/// <summary>
	/// Reports complete when no controller is assigned.
	/// </summary>
	public bool IsAnimationComplete
	{
		get
		{
			if( animationController )
			{
				return animationController.IsAnimationComplete;
			}
			return true;
		}
	}
	
	void NextView( object o )
	{
		// The data is the index of the completed card; with no next mission, the card keeps its
		// old item.
		int destination = (int)o;
		
		MissionItem item = MissionManager.Instance.GetNextMission();
		
		if( item == null )
			return;
		
		item.IsActive = true;
		item.IsOnHold = true;
		Utils.Log( "Item "+item.Title+" was activated. There are "+ MissionManager.Instance.GetNumActiveMissions() +" active missions" );
		missions[ destination ].SetupMissionItem( item );
		
	}
	
	/// <summary>
	/// Rotates the completed card to the end: with four cards and destination 1, order 0,1,2,3
	/// becomes 0,2,3,1, and missionID is renumbered by new index.
	/// </summary>
	void SwapMissions( object data )
	{
		int destination = (int)data;
		
		MissionViewer completedViewer = missions[ destination ];
		int i = destination;
		
		for( ; i < missions.Length-1; i++ )
		{
			missions[ i ] = missions[ i + 1 ];
		}
		
		missions[ missions.Length-1 ] = completedViewer;
		
		for( i = 0; i < missions.Length; i++ )
			missions[ i ].missionID = i;
	}
	
	public void UpdateMissionList()
	{
		float timeStep = 0.0f;
		bool foundCompletedItem = false;
		animationController.ResetAnimations();
		
		for( int i=0; i < missions.Length; i++ )
		{
			if( missions[ i ] == null )
				continue;
			
			if( missions[ i ].item == null )
				continue;
			
			if( missions[ i ].item.IsCompleted == false )
				continue;
			
			foundCompletedItem = true;
			
			animationController.AddAnimation( timeStep, new MSA_PlayAudio( GameAudio.SoundEffect.MissionComplete, 1.0f, AudioManager.AudioPriority.High ) );
			
			timeStep+=0.75f;
			
			// Adding AddAnimation's result to timeStep places later steps after this one; calls
			// whose result is dropped share the start time of what follows.
			timeStep+=animationController.AddAnimation( timeStep, new MSA_Move( missions[ i ].gameObject, missions[ i ].gameObject.transform.localPosition, missions[ i ].gameObject.transform.localPosition + (Vector3.right * 35f), true, 0.5f ) );
			
			// Process the animation of all the missions to move up
			for( int j=i; j< missions.Length - 1; j++ )
			{
				// Each lower card moves to the position of the card above it, as read when the
				// sequence is queued.
				animationController.AddAnimation( timeStep, new MSA_Move( missions[ j+1 ].gameObject, missions[ j+1 ].gameObject.transform.localPosition, missions[ j ].gameObject.transform.localPosition , true, 0.5f ) );
			}
			
			// NextView fills the completed card while it sits off to the side, before it slides
			// into the bottom slot.
			timeStep+=animationController.AddAnimation( timeStep, new MSA_Callback( new EventCallback( NextView ), i ) );
			
			// Now do the last mission item move
			timeStep+=animationController.AddAnimation( timeStep, new MSA_Move( missions[ i ].gameObject, missions[ missions.Length - 1 ].gameObject.transform.localPosition + (Vector3.right * 35f), missions[ missions.Length - 1 ].gameObject.transform.localPosition, true, 1.0f ) );
			
			animationController.AddAnimation( timeStep, new MSA_PlayAudio( GameAudio.SoundEffect.NewMission, 1.0f, AudioManager.AudioPriority.High ) );
			
			timeStep+=animationController.AddAnimation( timeStep, new MSA_Callback( new EventCallback( SwapMissions ), i ) );
			
			break;
		}
		
		animationController.IsRealtimeTimer = true;
		
		if( foundCompletedItem )
			animationController.BeginAnimation();
		
	}
}
