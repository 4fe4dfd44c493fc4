using UnityEngine;

/// <summary>
/// Draws the power wheel. It grows in when the wheel becomes usable, shrinks out when it stops,
/// spins, and pulses a tint chosen by the charge count.
/// </summary>
public class PowerWheelActivate : SpriteRender 
{
	public bool outerRing = false;
	public float turnRate = 1.0f;

	private Vector3 startScale;
	private bool lastState = false;
	private int lastCharges = 0;

	private Timers.LerpVector scale = new Timers.LerpVector(Vector3.zero, Vector3.one, 0.5f);
	/// <summary>
	/// Runs 0 to 15 once per second and loops. The (int) cast picks one of the 16 cells of the 4x4
	/// atlas used below.
	/// </summary>
	private Timers.LerpFloat frameRate = new Timers.LerpFloat(0, 15, 1);
	private Timers.LerpColor colorRange = new Timers.LerpColor(Color.white, Color.cyan, 0.75f);

	private bool IsEnabled()
	{
		// check to see if the power wheel is charged
		if (!LevelState.Instance.IsPowerWheelCharged)
			return false;

		// we can activate if there are no powerups
		// or we are the outer ring
		if (outerRing || BallRenderer.Instance.GetNumPowerups() == 0)
			return true;

		// no power things.. don't want to do this
		return false;
	}

	void Start ()
	{
		lastState = IsEnabled();

		startScale = gameObject.transform.localScale;

		scale.Source = Timers.TimeSource.RealTime;
		frameRate.Source = Timers.TimeSource.RealTime;
		colorRange.Source = Timers.TimeSource.RealTime;
		frameRate.SetTimerDirection(Timers.TimeDirection.LoopForward);
		frameRate.StartTimer();
		colorRange.SetTimerDirection(Timers.TimeDirection.LoopPingPong);
		colorRange.StartTimer();

		// turn off the renderer
		GetComponent<Renderer>().enabled = lastState;

		// Starting at 0 means the first Update that sees any charge count builds a matching tint
		// pulse.
		lastCharges = 0;

		Setup (2, false, false);
	}

	void Update ()
	{
		if (lastState != IsEnabled())
		{
			// just changed state
			lastState = IsEnabled();

			// scale up or down
			scale.SetTimerDirection(lastState ? Timers.TimeDirection.Forward : Timers.TimeDirection.Backward);
			scale.StartTimer();
		}

		// now deal with animating, etc
		if (scale.IsDone && lastState == false) // if it's actually down.. turn off rendering
		{
			// turn off the renderer
			GetComponent<Renderer>().enabled = lastState;
			// Fully shrunk and disabled, so skip scaling and drawing until the state flips again.
			return;
		}

		// Switched on at once when enabled so the grow-in is seen. When disabled it stays on until
		// the shrink ends.
		if (lastState)
			GetComponent<Renderer>().enabled = true;

		Vector3 newScale = new Vector3(startScale.x * scale.Position.x, startScale.y * scale.Position.y, startScale.z * scale.Position.z);
		gameObject.transform.localScale = newScale;

		ClearSprites();
		if (outerRing)
		{
			// Angle is PI * turnRate * real seconds, so turnRate 1 gives half a turn per second.
			AddSpriteRotated(0, 0, 0, 1, Mathf.PI * turnRate * Time.realtimeSinceStartup, ref fullUV);
		}
		else
		{
			Rect uv = AnimatedAtlas((int)frameRate.Position, ref fullUV, 4, 4);
			AddSpriteRotated(0, 0, 0, 1, Mathf.PI * turnRate * Time.realtimeSinceStartup, ref uv);
		}

		// Only charge counts 5 to 8 pick a new colour. Other counts keep the current pulse but
		// still restart it.
		if (lastCharges != LevelState.Instance.PowerWheelCharges)
		{
			switch (LevelState.Instance.PowerWheelCharges)
			{
			case 5:
				colorRange = new Timers.LerpColor(Color.white, new Color(0, 1.0f, 0.75f), 0.5f); // teal
				break;

			case 6:
				colorRange = new Timers.LerpColor(Color.white, new Color(0.55f, 0.55f, 1.0f), 0.5f); // sky
				break;

			case 7:
				colorRange = new Timers.LerpColor(Color.white, new Color(1.0f, 0.55f, 0.25f), 0.5f); // orange
				break;

			case 8:
				colorRange = new Timers.LerpColor(Color.white, new Color(1.0f, 0.94f, 0.55f), 0.5f); // yellow
				break;
			}

			lastCharges = LevelState.Instance.PowerWheelCharges;

			colorRange.SetTimerDirection(Timers.TimeDirection.LoopPingPong);
			colorRange.StartTimer();
		}
		GetComponent<Renderer>().material.color = colorRange.ColorValue;
	}
}
