/*
 * Moves the object back and forth along x by dir per physics step within ±travel of its starting
 * x. It alternates shaking and resting phases of time seconds for cycles phases, then restores the
 * start x and disables itself.
 */
using UnityEngine;

public class JarRumble : MonoBehaviour
{
	public float x;
	public float startX;
	public float startTime = 0;
	public float dir = 0.1f;
	public float time = 10.0f;
	public float travel = 0.5f;
	public float cycles = 3;  
	public bool shake = true;
	
	void Start ()
	{
		x = transform.position.x;
		startX = x;
		startTime = Time.timeSinceLevelLoad;
	}
	
	void FixedUpdate ()
	{
		// With cycles 3 the sequence is shake, rest, shake. The third expiry brings cycles to 0
		// and resets the position.
		if (Time.timeSinceLevelLoad-startTime>=time)
		{
			cycles--;
			shake = !shake;
			
			if (cycles>0)
			{
				startTime = Time.timeSinceLevelLoad;
			}
			else
			{
				Vector3 newPos = transform.position;
				newPos.x = startX;
				transform.position = newPos;
				enabled = false;
			}
			return;
		}
		
		if (shake)
		{		
			x += dir;
			if (x>startX+travel && dir>0)
			{
				dir = -dir;
			}
			
			if (x<startX-travel && dir<0)
			{
				dir = -dir;
			}

			Vector3 newPos = transform.position;
			newPos.x = x;
			transform.position = newPos;
		}
	}
}
