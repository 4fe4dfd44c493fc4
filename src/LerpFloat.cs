using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Interval whose Position runs from start to end with T.
	/// </summary>
	public class LerpFloat : Interval
	{
		private float start;
		private float end;

		public LerpFloat(float start, float end, float interval)
			: base(interval)
		{
			this.start = start;
			this.end = end;
		}

		public float Position
		{
			get { return Mathf.Lerp(start, end, T); }
		}
	}
}
