/*
 * Wraps a BSpline made from points: BuildSpline must run before GetPoint or GetSpline.
 */
using UnityEngine;

public class BSplineObject : MonoBehaviour
{
	private BSpline spline;

	public void BuildSpline(Vector3[] points)
	{
		spline = new BSpline(points);
	}

	public Vector3 GetPoint(float t)
	{
		return spline.GetPoint(t);
	}

	public BSpline GetSpline()
	{
		return spline;
	}
}
