/*
 * Slides this object between preset local positions, indexed by GameDB's current level. It eases
 * over a 0.5 second lerp whenever that index changes.
 */
using UnityEngine;

public class StepSelection : MonoBehaviour
{
	public Vector3[] positionList;
	public int currentPosition = 0;
	
	private Timers.LerpVector pos = new Timers.LerpVector(Vector3.zero, Vector3.zero, 0.5f);
	
	// Use this for initialization
	void Start ()
	{
		currentPosition = GameDB.Instance.CurrentLevelIndex;
		pos.Start = positionList[currentPosition];
		pos.End = positionList[currentPosition];
	}
	
	// Update is called once per frame
	void Update ()
	{
		gameObject.transform.localPosition = pos.Position;
		
		if (GameDB.Instance.CurrentLevelIndex != currentPosition) {
			currentPosition = GameDB.Instance.CurrentLevelIndex;
			
			pos.StopTimer();
			// Starting from the current lerped position lets a change made mid-slide continue
			// smoothly instead of jumping.
			pos.Start = pos.Position;
			pos.End = positionList[currentPosition];
			pos.StartTimer();			
		}
	}
}
