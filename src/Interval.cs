/*
 * A fixed-length timer built on Elapsed. T turns ElapsedTime into a fraction of the interval,
 * folds it by direction, then eases it by style. The StartTimer overloads set the length before
 * starting the base timer.
 */
using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Timer of a set length: T runs 0..1 over the interval in the set direction and style.
	/// </summary>
	public class Interval : Elapsed
	{
		private float interval = 1.0f;
		private TimeDirection direction = TimeDirection.Forward;
		private InterpolationStyle style = InterpolationStyle.Linear;

		public Interval()
		{
		}

		public Interval(float interval)
		{
			this.interval = interval;
		}

		public void SetTimerDirection(TimeDirection dir)
		{
			direction = dir;
		}

		public void SetInterpolationStyle(InterpolationStyle style)
		{
			this.style = style;
		}

		public void StartTimer(float interval)
		{
			this.interval = interval;
			StartTimer();
		}

		public void StartTimer(float interval, State state)
		{
			this.interval = interval;
			StartTimer(state);
		}

		public bool IsLooping
		{
			get { return direction == TimeDirection.LoopForward || direction == TimeDirection.LoopPingPong; }
		}

		// Done once the first interval has run out; a looping T goes on after that
		public bool IsDone
		{
			// With an interval of 0 or less, this holds as soon as ElapsedTime is non-negative.
			get { return ElapsedTime >= interval; }
		}

		public bool IsDoneWithState(State state)
		{
			return IsDone && TimerState == state;
		}

		public float T
		{
			get
			{
				// A non-positive interval counts as fully run. With interval 2 at 3 s, t = 1.5:
				// Forward gives 1, LoopForward 0.5, LoopPingPong 1.5 folded to 0.5.
				float t = interval > 0 ? ElapsedTime / interval : 1.0f;
				switch (direction)
				{
				case TimeDirection.Forward:
					t = Mathf.Clamp01(t);
					break;
				case TimeDirection.Reverse:
				case TimeDirection.Backward:
					t = 1.0f - Mathf.Clamp01(t);
					break;
				case TimeDirection.LoopForward:
					t -= (float)System.Math.Floor(t);
					break;
				case TimeDirection.LoopPingPong:
					t -= 2.0f * (float)System.Math.Floor(t * 0.5f);
					if (t > 1.0f)
						t = 2.0f - t;
					break;
				}

				// A style with no case here leaves t linear. SmoothWaveNormalized maps 0, 0.5 and
				// 1 to 0, 0.5 and 1 along a cosine.
				switch (style)
				{
				case InterpolationStyle.RampUp:
					t = t * t;
					break;
				case InterpolationStyle.SmoothWaveNormalized:
					t = 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
					break;
				}
				return t;
			}
		}
	}
}
