/*
 * Sends a series of trail pulses along a randomly bowed curve from a start point to a destination.
 * BeginEffect builds a four-point spline whose two inner points are pushed sideways by a random
 * fraction of the perpendicular. It then sets every trail up on that spline and sends the first
 * pulse. After that, Update sends one more pulse each time emitTimer elapses, until the list is
 * used up. Start must run before BeginEffect because it creates the timers.
 */
using UnityEngine;

public class PuzzlePieceTracer : MonoBehaviour
{
	public float moveRate = 0.5f;
	public float emitRate = 1.0f;

	public BSplineObject splineObj;
	public GameObject startTest;
	public Vector3 pos;
	public bool doTest = false;
	public BSplineTrailRender[] pulseList;

	private BSpline spline;
	private Timers.Interval[] pulseTimers;
	private Timers.Interval emitTimer;
	private int currentEmission;

	public void BeginEffect(Vector3 start, Vector3 destination)
	{
		start.z = -0.0f;
		destination.z = -0.0f;

		Vector3 mid = Vector3.Lerp(start, destination, 0.5f);
		// Crossing the start-to-destination vector with back gives a perpendicular of the same
		// length in the xy plane, so the bow scales with distance.
		Vector3 perp = Vector3.Cross(start - destination, Vector3.back);
		mid += perp * Random.Range(-0.25f, 0.25f);
		Vector3[] vecs = new Vector3[4];
		vecs[0] = start;
		vecs[1] = mid;

		mid = Vector3.Lerp(start, destination, 0.75f);
		perp = Vector3.Cross(start - destination, Vector3.back);
		mid += perp * Random.Range(0.25f, -0.25f);

		vecs[2] = mid;
		vecs[3] = destination;
		splineObj.BuildSpline(vecs);
		spline = splineObj.GetSpline();

		currentEmission = 0;
		emitTimer.StartTimer();
		for (int i = 0; i < pulseList.Length; i++)
		{
			pulseList[i].SetupMesh(spline);
		}
		pulseList[currentEmission++].SendTrail();
	}

	public bool IsEffectDone
	{
		get
		{
			if (emitTimer == null) return true;
			if (currentEmission < pulseList.Length) return false;
			return emitTimer.IsDone;
		}
	}
	
	void Start()
	{
		pulseTimers = new Timers.Interval[pulseList.Length];
		emitTimer = new Timers.Interval(emitRate);
		for (int index = 0; index < pulseTimers.Length; index++)
		{
			pulseTimers[index] = new Timers.Interval(moveRate);
		}
	}

	void Update()
	{
		if (currentEmission < pulseList.Length && emitTimer.IsDone)
		{
			emitTimer.StartTimer();
			pulseTimers[currentEmission].StartTimer();
			pulseList[currentEmission].SendTrail();
			currentEmission++;
		}
	}
}
