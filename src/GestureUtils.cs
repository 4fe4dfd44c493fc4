/*
 * Classifies one frame of touches into zero or more gestures, by touch count and the angles
 * between movement directions. One touch gives swipes, two moving touches give a scroll or else
 * pinch and rotate, and three to five give finger counts. Most scales are pixel distances divided
 * by max(72, Screen.dpi).
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GestureUtils
{
	public GestureUtils()
	{
	}

	public class Touch
	{
		public Vector2 position;
		public Vector2 direction;
		public bool moving;

		public Touch (Vector2 p, Vector2 d, bool m)
		{
			position = p;
			direction = d;
			moving = m;
		}

		public Touch()
		{
			position = Vector2.zero;
			direction = Vector2.zero;
			moving = false;
		}
	}

	public enum Gesture
	{
		None, SwipeLeft, SwipeRight, SwipeUp, SwipeDown, PinchZoomIn, PinchZoomOut, ScrollHorizontal, ScrollVertical, RotateCW, RotateCCW, ThreeFinger, FourFinger, FiveFinger
	}

	public class GestureResult
	{
		public Gesture gesture;
		public float scale;

		public GestureResult (Gesture g, float s = 1.0f)
		{
			gesture = g;
			scale = s;
		}
	}

	public static bool GetGesture (Touch[] touches, out GestureResult[] result)
	{
		List<GestureResult> rval = new List<GestureResult>();
		result = null;
		// Each axis is tested against a quarter of the screen size, so a diagonal can add two
		// swipes; on a 1024-wide screen, direction (300, 10) passes 256 and adds SwipeRight.
		if (touches.Length == 1)
		{
			Vector2 swipe = touches [0].direction;
			swipe.y = 0; // just in case
			if (swipe.magnitude > Screen.width / 4f)
			{
				if (swipe.x < 0)
				{
					rval.Add (new GestureResult(Gesture.SwipeLeft, 1.0f));
				}
				else
				{
					rval.Add (new GestureResult(Gesture.SwipeRight, 1.0f));
				}
			}
			swipe = touches [0].direction;
			swipe.x = 0;
			if (swipe.magnitude > Screen.height / 4f)
			{
				if (swipe.y < 0)
				{
					rval.Add (new GestureResult(Gesture.SwipeUp, -1.0f));
				}
				else
				{
					rval.Add (new GestureResult(Gesture.SwipeDown, -1.0f));
				}
			}	
		}

		if (touches.Length == 2 && touches[0].moving && touches[1].moving) // both have to be moving, otherwise, it's not a gesture.
		{
			Vector2 touchDir1 = touches[0].direction;
			Vector2 touchDir2 = touches[1].direction;
			touchDir1.Normalize();
			touchDir2.Normalize();

			// Dot above 0.83 means the directions are within about 34 degrees; if touch 0 is also
			// within about 23 degrees of an axis, a scroll is reported and pinch and rotate are
			// skipped. Scale example: 144 pixels at dpi 0 gives 2, negated for down and left.
			bool xLocked = false;
			Vector2 drag = touches[0].direction;
			// Apply a vector lock on the up vector to get a lock on the scroll axes
			if (Vector2.Dot (touchDir1, touchDir2) > 0.83f)
			{
				if (Vector2.Dot (touchDir1, Vector2.up) > 0.92f)
				{
					rval.Add (new GestureResult (Gesture.ScrollVertical, drag.magnitude	/ Mathf.Max(72, Screen.dpi)));
					xLocked = true;
				}
				else if (Vector2.Dot (touchDir1, -Vector2.up) > 0.92f)
				{
					rval.Add (new GestureResult (Gesture.ScrollVertical, -drag.magnitude / Mathf.Max(72, Screen.dpi)));
					xLocked = true;
				}
				else if (Vector2.Dot (touchDir1, -Vector2.right) > 0.92f)
				{
					rval.Add (new GestureResult (Gesture.ScrollHorizontal, -drag.magnitude / Mathf.Max(72, Screen.dpi)));
					xLocked = true;
				}
				else if (Vector2.Dot (touchDir1, Vector2.right) > 0.92f)
				{
					rval.Add (new GestureResult (Gesture.ScrollHorizontal, drag.magnitude	/ Mathf.Max(72, Screen.dpi)));
					xLocked = true;
				}
			}

			if (!xLocked)
			{
				// Points from touch 1 to touch 0; dot1 and dot2 are then sorted ascending, while
				// dot3 keeps touch 0's own value to choose the pinch direction.
				Vector2 planarDirection = touches[0].position - touches[1].position;
				Vector2 span = planarDirection;
				planarDirection.Normalize();
				float dot1 = Vector2.Dot (planarDirection, touchDir1);
				float dot2 = Vector2.Dot (planarDirection, touchDir2);

				float dot3 = dot1;
				if (dot1 > dot2)
				{
					float t = dot1;
					dot1 = dot2;
					dot2 = t;
				}

				Utils.Log("Planar Dot 1: " + dot1 + " Planar Dot 2: " + dot2 + " Planar: " +
				          planarDirection + " dir 1 " + touchDir1 + " dir 2 " + touchDir2);
				
				// Each finger must move within about 53 degrees of the line between them, in
				// opposite senses. Scale is the current span, not its change. Dots between 0.6 and
				// 0.71 in size also pass the rotation test, giving both results.
				if (dot1 <= -0.6f && dot2 >= 0.6f)
				{
						float scale = span.magnitude / Mathf.Max(72, Screen.dpi);
					if (dot3 > 0)
					{
							rval.Add (new GestureResult (Gesture.PinchZoomOut, scale));
					}
					else
					{
							rval.Add (new GestureResult (Gesture.PinchZoomIn, scale));
					}
				}

				// within this cone there is the rotation gesture
				if(dot1 > -0.71f && dot2 < 0.71f)
				{
					// For example planar (1, 0) and direction (0, -1) give cross z = 1, so
					// RotateCW.
					Vector3 dir1 = touchDir1;
					Vector3 dir2 = planarDirection;
					float scale = Mathf.Max(touches[0].direction.magnitude, touches[1].direction.magnitude) / Mathf.Max(72, Screen.dpi);
					float d = Vector3.Cross (dir1, dir2).z;
					if( d > 0)
					{
						rval.Add ( new GestureResult (Gesture.RotateCW, scale));
					}
					else
					{
						rval.Add ( new GestureResult (Gesture.RotateCCW, scale));
					}
				}
			}
		}

		// These ignore movement and keep scale 1; no touches or six or more leave the list empty,
		// so false is returned with result null.
		if (touches.Length == 3)
		{
			rval.Add (new GestureResult (Gesture.ThreeFinger));
		}

		if (touches.Length == 4)
		{
			rval.Add (new GestureResult (Gesture.FourFinger));
		}

		if (touches.Length == 5)
		{
			rval.Add (new GestureResult (Gesture.FiveFinger));
		}

		if (rval.Count == 0)
		{
			return false;
		}
		result = rval.ToArray();
		return true;
	}
}
