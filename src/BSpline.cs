using UnityEngine;

// Uniform cubic B-spline. The end control points are repeated so the curve starts on the first one and ends on the last.
public class BSpline
{
	const int c_StepsPerSegment = 10;

	Vector3[] points;
	InterpVector3Array interpArray;

	public BSpline(Vector3[] controlPoints)
	{
		int count = controlPoints.Length;
		points = new Vector3[count + 4];
		points[0] = points[1] = controlPoints[0];
		for (int i = 0; i < count; ++i)
			points[i + 2] = controlPoints[i];
		points[count + 2] = points[count + 3] = controlPoints[count - 1];
	}

	int Segments
	{
		get { return points.Length - 3; }
	}

	// t runs 0-1 along the whole curve
	public Vector3 GetPoint(float t)
	{
		t = Mathf.Clamp01(t) * Segments;
		int i = Mathf.Min((int)t, Segments - 1);
		float u = t - i;
		float u2 = u * u;
		float u3 = u2 * u;

		float b0 = (1f - u) * (1f - u) * (1f - u) / 6f;
		float b1 = (3f * u3 - 6f * u2 + 4f) / 6f;
		float b2 = (-3f * u3 + 3f * u2 + 3f * u + 1f) / 6f;
		float b3 = u3 / 6f;

		return points[i] * b0 + points[i + 1] * b1 + points[i + 2] * b2 + points[i + 3] * b3;
	}

	// Points along the curve, c_StepsPerSegment to each segment
	public InterpVector3Array GetInterpArray
	{
		get
		{
			if (interpArray == null)
			{
				int count = Segments * c_StepsPerSegment + 1;
				Vector3[] samples = new Vector3[count];
				for (int i = 0; i < count; ++i)
					samples[i] = GetPoint((float)i / (count - 1));
				interpArray = new InterpVector3Array(samples);
			}
			return interpArray;
		}
	}
}
