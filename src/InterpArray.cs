/*
 * Maps a position t from 0 to 1 onto an evenly spaced array as a segment index plus a fraction
 * within that segment. Start and length can narrow this to a sub-range. SetArraySize has to run
 * first so that step and the bounds match the array.
 */
using UnityEngine;

public class InterpArray
{
	int start;
	int length;
	int arraySize = 1;
	float step = 1f; // Length between entries: always 0-1

	public bool Interpolate(float t, out int index, out float newT)
	{
		t = Mathf.Clamp01(t);
		
		// Find the remainder and index
		index = (int)(t / step);
		// With 5 entries the step is 0.25, so t = 0.6 gives index 2 and newT 0.4.
		newT = Mathf.Clamp01((t - index * step) / step);
		index += start;
		// At t = 1 the index lands on the last entry, which has no following entry to blend
		// toward.
		return index < arraySize - 1; // Return false if last element
	}
	
	void UpdateStep()
	{
		step = 1f / (length - 1);
	}
	
	public void SetArraySize(int newSize)
	{
		arraySize = newSize;
		step = 1f / (newSize - 1);
		length = arraySize;
	}
	
	public int InterpolateStart
	{
		get { return start; }
		set
		{
			start = Mathf.Clamp(value, 0, arraySize - 1);
		}
	}
	
	public int InterpolateEnd
	{
		get { return start + length; }
		set
		{
			Utils.Assert(value < arraySize, "New length will exceed array size");
			length = value - start;
			UpdateStep();
		}
	}
	
	public int InterpolateLength
	{
		get { return length; }
		set
		{
			Utils.Assert(start + value <= arraySize, "new length will exceed array boundaries");
			length = value;
			UpdateStep();
		}
	}
}
