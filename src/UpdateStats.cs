/*
 * Gets or adds a Timer on its object at start and starts it; the stats and per-frame hooks have
 * empty bodies.
 */
using UnityEngine;

public class UpdateStats : MonoBehaviour
{
	public int stage;
	
	private Timer timer;
	private bool firstFrame=true;
	
	void Start()
	{
		timer=GetComponent(typeof(Timer)) as Timer;
		// Adds a Timer only when none is present; a failed add logs an error and skips starting
		// the timer.
		if(!timer)
		{
			timer=gameObject.AddComponent(typeof(Timer)) as Timer;
		}
		if(!timer)
		{
			Utils.LogError("Unable to get access to the timer. " + gameObject.name);
			return;
		}
		timer.StartTimer();
		
		SetStat();
		
		
		
	}
	
	void SetStat()
	{
	}
	
	void Update()
	{
	}
}
