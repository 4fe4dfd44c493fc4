/*
 * Reads the clock on demand instead of ticking: while running, ElapsedTime is the clock minus
 * startTime, and StopTimer freezes that difference in stoppedTime. Starting again counts from zero
 * rather than resuming. The State tag is only stored and reported.
 */
using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Stopwatch on the chosen clock: the seconds since StartTimer, frozen by StopTimer.
	/// </summary>
	public class Elapsed
	{
		private float startTime;
		private float stoppedTime;
		private bool running;
		/// <summary>
		/// A new timer reports State.End, is not running and shows zero elapsed.
		/// </summary>
		private State state = State.End;
		private TimeSource source = TimeSource.GameTime;

		public Elapsed()
		{
		}

		private float Now
		{
			get { return source == TimeSource.RealTime ? Time.realtimeSinceStartup : Time.time; }
		}

		public TimeSource Source
		{
			get { return source; }
			set
			{
				// keep the time elapsed so far when the clock changes
				float elapsed = ElapsedTime;
				source = value;
				// Example: 4 seconds into a game-time run, switching to real time sets startTime
				// to the real clock minus 4, so ElapsedTime still reads 4.
				startTime = Now - elapsed;
			}
		}

		public State TimerState
		{
			get { return state; }
		}

		public bool IsTimerRunning
		{
			get { return running; }
		}

		public float ElapsedTime
		{
			get { return running ? Now - startTime : stoppedTime; }
		}

		public void StartTimer()
		{
			StartTimer(State.None);
		}

		public void StartTimer(State state)
		{
			this.state = state;
			startTime = Now;
			running = true;
		}

		public void StopTimer()
		{
			if (running)
			{
				stoppedTime = Now - startTime;
				running = false;
			}
		}

		public void Reset(bool start)
		{
			Reset(start, State.None);
		}

		public void Reset(bool start, State state)
		{
			this.state = state;
			stoppedTime = 0;
			startTime = Now;
			running = start;
		}
	}
}
