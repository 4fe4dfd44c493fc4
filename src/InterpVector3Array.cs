using UnityEngine;

public class InterpVector3Array : Timers.Interval
{
	Vector3[] array;
	int[] metaData;
	InterpArray interp = new InterpArray();

	public InterpVector3Array(Vector3[] a)
	{
		array = a;
		interp.SetArraySize(array.Length);
	}

	public Vector3 GetValue(float t)
	{
		int index;
		float newT;
		if (interp.Interpolate(t, out index, out newT))
			return Vector3.Lerp(array[index], array[index + 1], newT);
		return array[array.Length - 1];
	}

	public Vector3[] Array
	{
		get { return array; }
		set
		{ 
			array = value;
			interp.SetArraySize(array.Length);
		}
	}

	// Length of the path through every entry
	public float Distance
	{
		get
		{
			float distance = 0f;
			for (int i = 1; i < array.Length; ++i)
				distance += Vector3.Distance(array[i - 1], array[i]);
			return distance;
		}
	}

	// Data kept per entry, e.g. the node IDs of a path
	public int[] MetaData
	{
		get { return metaData; }
		set { metaData = value; }
	}
}
