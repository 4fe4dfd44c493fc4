/*
 * Finds positions along a chain of GameObjects, with t from 0 to 1 spread evenly across them. Each
 * query gets a segment and fraction from InterpArray and lerps that object's position toward the
 * next one.
 */
using UnityEngine;

public class InterpObjectArray : Timers.Interval
{
	GameObject[] array;
	InterpArray interp = new InterpArray();
	
	public InterpObjectArray() {}
	
	public InterpObjectArray(GameObject[] a)
	{
		array = a;
		interp.SetArraySize(array.Length);
	}
	
	public InterpObjectArray(GameObject[] a, float interval)
		: base(interval)
	{
		array = a;
		interp.SetArraySize(array.Length);
	}
	
	public int Index(float t)
	{
		int index;
		float newT;
		if (interp.Interpolate(t, out index, out newT))
			return index;
		// At the end of the range there is no next object, so the last one is returned.
		return array.Length - 1;
	}
	
	public Vector3 GetValue(float t)
	{
		int index;
		float newT;
		if (interp.Interpolate(t, out index, out newT))
			return Vector3.Lerp(array[index].transform.position, array[index + 1].transform.position, newT);
		return array[array.Length - 1].transform.position;
	}
	
	public Vector3 GetLocalValue(float t)
	{
		int index;
		float newT;
		if (interp.Interpolate(t, out index, out newT))
			return Vector3.Lerp(array[index].transform.localPosition, array[index + 1].transform.localPosition, newT);
		return array[array.Length - 1].transform.localPosition;
	}
	
	public GameObject[] Array
	{
		get { return array; }
		set
		{ 
			array = value;
			// Resizing keeps the step in line with the new count of objects.
			interp.SetArraySize(array.Length);
		}
	}
}
