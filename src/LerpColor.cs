using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Interval whose ColorValue runs from start to end with T.
	/// </summary>
	public class LerpColor : Interval
	{
		private Color start;
		private Color end;

		public LerpColor(Color start, Color end, float interval)
			: base(interval)
		{
			this.start = start;
			this.end = end;
		}

		public Color ColorValue
		{
			get
			{
				float t = T;
				return new Color(Mathf.Lerp(start.r, end.r, t), Mathf.Lerp(start.g, end.g, t),
					Mathf.Lerp(start.b, end.b, t), Mathf.Lerp(start.a, end.a, t));
			}
		}
	}
}
