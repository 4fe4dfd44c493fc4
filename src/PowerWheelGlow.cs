/*
 * Grows the glow with a looping timer's value times 0.85, and hides it at zero scale once that
 * value reaches the power wheel percentage.
 */
using UnityEngine;
using Timers;

public class PowerWheelGlow : MonoBehaviour
{
	
	Interval glowInterval;
	public float rate = 0.75f;
	Vector3 scale = Vector3.one;
	
	// Use this for initialization
	void Start ()
	{
		glowInterval = new Interval( rate );
		glowInterval.SetTimerDirection( TimeDirection.LoopForward );
		glowInterval.StartTimer();
	}
	
	// Update is called once per frame
	void Update ()
	{
		float t = glowInterval.T;
		
		if( t < LevelState.Instance.PowerWheelPercentage )
		{
			scale.x = t;
			scale.y = t;
			gameObject.transform.localScale = scale * 0.85f;
			
		} else {
			gameObject.transform.localScale = Vector3.zero;
		}
	}
}
