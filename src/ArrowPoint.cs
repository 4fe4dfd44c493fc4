/*
 * Positions a bobbing arrow beside a chosen part of the power area and gives it the material of
 * the arrow that points back at that part. Start runs a half-second ping-pong timer. Each Update
 * reads the target position from PowerArea.Instance and offsets it: by 4 units for the wheel
 * cases, and otherwise by 2 or 3 units on an axis chosen by Utils.IsLandscape. It then lerps
 * between that spot and one unit further out by timer.T, so the arrow drifts away and back.
 */
using UnityEngine;
using Timers;

/// <summary>
/// ArrowPoint, this will visually show a point for the user to notice in the interface
/// </summary>
public class ArrowPoint : MonoBehaviour
{
	/// <summary>
	/// The location we are pointing to
	/// </summary>
	public enum TargetLocation
	{
		None,
		PowerWheelUp,
		PowerWheelDown,
		PowerWheelLeft,
		PowerWheelRight,
		MultiColor,
		Coins,
		Bomb,
		Fire,
	}
	
	// Start is called just before any of the Update methods is called the first time.
	void Start ()
	{
		// Ping-pong looping makes timer.T rise and fall instead of jumping back to the start, so
		// the bob has no snap; the timer object itself comes from the field initializer, before
		// Start runs.
		timer.SetTimerDirection( TimeDirection.LoopPingPong );
		timer.SetInterpolationStyle( InterpolationStyle.SmoothWaveNormalized );
		timer.StartTimer();
	}
	
	Interval timer = new Interval( 0.5f );
	public Material upArrow;
	public Material downArrow;
	public Material leftArrow;
	public Material rightArrow;
	/// <summary>
	/// Read afresh every frame, so changing it moves the arrow on the next Update.
	/// </summary>
	public TargetLocation location = TargetLocation.PowerWheelUp;
	
	// Update is called once per frame
	void Update ()
	{
		// Fallback material: with None no case matches, so the arrow keeps its current position
		// and shows upArrow.
		Material m = upArrow;
			
		switch( location )
		{
		case TargetLocation.PowerWheelUp:
			// Example: a wheel at (0,0,0) gives a base of (0,4,-1), and the arrow moves between
			// there and (0,5,-1) while showing downArrow, which points back toward the wheel.
			Vector3 loc1 = PowerArea.Instance.PowerWheelPosition;
			loc1.y += 4.0f;
			loc1.z--;
			gameObject.transform.position = Vector3.Lerp( loc1, loc1 + Vector3.up, timer.T );
			m = downArrow;
			break;
		case TargetLocation.PowerWheelDown:
			Vector3 loc2 = PowerArea.Instance.PowerWheelPosition;
			loc2.y -= 4.0f;
			loc2.z--;
			gameObject.transform.position = Vector3.Lerp( loc2, loc2 + Vector3.down, timer.T );
			m = upArrow;
			break;
		case TargetLocation.PowerWheelRight:
			Vector3 loc3 = PowerArea.Instance.PowerWheelPosition;
			loc3.x += 4.0f;
			loc3.z--;
			gameObject.transform.position = Vector3.Lerp( loc3, loc3 + Vector3.right, timer.T );
			m = leftArrow;
			break;
		case TargetLocation.PowerWheelLeft:
			Vector3 loc4 = PowerArea.Instance.PowerWheelPosition;
			loc4.x -= 4.0f;
			loc4.z--;
			gameObject.transform.position = Vector3.Lerp( loc4, loc4 + Vector3.left, timer.T );
			m = rightArrow;
			break;
		case TargetLocation.MultiColor:
			
			Vector3 loc5 = PowerArea.Instance.HourglassPosition;
			if( Utils.IsLandscape )
			{
				loc5.y += 2.0f;
				loc5.z--;
				gameObject.transform.position = Vector3.Lerp( loc5, loc5 + Vector3.up, timer.T );
				m = downArrow;
			} else
			{
				loc5.x -= 2.0f;
				loc5.z--;
				gameObject.transform.position = Vector3.Lerp( loc5, loc5 + Vector3.left, timer.T );
				m = rightArrow;
			}
			break;
		case TargetLocation.Bomb:
			
			Vector3 loc6 = PowerArea.Instance.BombPosition;
			if( Utils.IsLandscape )
			{
				loc6.y += 2.0f;
				loc6.z--;
				gameObject.transform.position = Vector3.Lerp( loc6, loc6 + Vector3.up, timer.T );
				m = downArrow;
			} else
			{
				loc6.x += 2.0f;
				loc6.z--;
				gameObject.transform.position = Vector3.Lerp( loc6, loc6 + Vector3.right, timer.T );
				m = leftArrow;
			}
			break;
		case TargetLocation.Fire:
			
			Vector3 loc7 = PowerArea.Instance.FirePosition;
			if( Utils.IsLandscape )
			{
				loc7.y += 2.0f;
				loc7.z--;
				gameObject.transform.position = Vector3.Lerp( loc7, loc7 + Vector3.up, timer.T );
				m = downArrow;
			} else
			{
				loc7.x -= 2.0f;
				loc7.z--;
				gameObject.transform.position = Vector3.Lerp( loc7, loc7 + Vector3.left, timer.T );
				m = rightArrow;
			}
			break;
		case TargetLocation.Coins:
			
			Vector3 loc8 = PowerArea.Instance.CoinTextPosition;
			if( Utils.IsLandscape )
			{
				// Unlike the other cases, landscape coins keep the target's z value.
				loc8.y -= 3.0f;
				gameObject.transform.position = Vector3.Lerp( loc8, loc8 + Vector3.down, timer.T );
				m = upArrow;
			} else
			{
				loc8.x += 3.0f;
				loc8.z--;
				gameObject.transform.position = Vector3.Lerp( loc8, loc8 + Vector3.right, timer.T );
				m = leftArrow;
			}
			break;
		}

		// The Renderer is looked up every frame, so the GameObject must carry one.
		gameObject.GetComponent<Renderer>().material = m;
	}
}
