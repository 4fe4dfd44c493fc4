using UnityEngine;

namespace Timers
{
	/// <summary>
	/// Real (unscaled) seconds of the last frame, whatever Time.timeScale is.
	/// </summary>
	public class RealDelta
	{
		public RealDelta()
		{
		}

		public float Delta
		{
			get { return Time.unscaledDeltaTime; }
		}
	}
}
