/*
 * Turns a time value into a float by blending neighbouring array entries. InterpArray supplies the
 * segment index and fraction, so it must be resized whenever the array changes.
 */
using UnityEngine;

public class InterpFloatArray : Timers.Interval
{
	float[] array;
	InterpArray interp = new InterpArray();

	public InterpFloatArray() {}

	public InterpFloatArray(float[] a)
	{
		array = a;
		interp.SetArraySize(array.Length);
	}
	
	public InterpFloatArray(float[] a, float interval)
		: base(interval)
	{
		array = a;
		interp.SetArraySize(array.Length);
	}
	
	public float GetValue(float t)
	{
		int index;
		float newT;
		if (interp.Interpolate(t, out index, out newT))
			return Mathf.Lerp(array[index], array[index + 1], newT);
		// When Interpolate finds no segment, the last element is returned.
		return array[array.Length - 1];
	}

	public float[] Array
	{
		get { return array; }
		set
		{ 
			array = value;
			interp.SetArraySize(array.Length);
		}
	}
}
