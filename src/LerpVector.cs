using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Interval whose Position runs from Start to End with T.
	/// </summary>
	public class LerpVector : Interval
	{
		private Vector3 start;
		private Vector3 end;

		public LerpVector(Vector3 start, Vector3 end, float interval)
			: base(interval)
		{
			this.start = start;
			this.end = end;
		}

		public Vector3 Start
		{
			get { return start; }
			set { start = value; }
		}

		public Vector3 End
		{
			get { return end; }
			set { end = value; }
		}

		public Vector3 Position
		{
			get { return Vector3.Lerp(start, end, T); }
		}
	}
}
