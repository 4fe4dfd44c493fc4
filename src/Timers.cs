using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Tag given to a timer run with StartTimer; End until the timer is first started.
	/// </summary>
	public enum State
	{
		None,
		In,
		Out,
		Up,
		Down,
		Pause,
		Create,
		End,
	}

	/// <summary>
	/// The clock a timer reads: game time (scaled by Time.timeScale) or real time.
	/// </summary>
	public enum TimeSource
	{
		GameTime,
		RealTime,
	}

	/// <summary>
	/// How an interval's T runs: 0 to 1, 1 to 0, 0 to 1 over and over, or 0 to 1 to 0 over and over.
	/// </summary>
	public enum TimeDirection
	{
		Forward,
		Reverse,
		Backward,
		LoopForward,
		LoopPingPong,
	}

	/// <summary>
	/// The curve applied to an interval's T.
	/// </summary>
	public enum InterpolationStyle
	{
		Linear,
		RampUp,
		SmoothWaveNormalized,
	}
}
