using UnityEngine;

/// <summary>
/// Component that keeps a stopwatch for the object it is on.
/// </summary>
public class Timer : MonoBehaviour
{
	private Timers.Elapsed elapsed = new Timers.Elapsed();

	public void StartTimer()
	{
		elapsed.StartTimer();
	}
}
