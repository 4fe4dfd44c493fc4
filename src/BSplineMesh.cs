/*
 * Builds a strip with two vertices per spline sample, each offset to one side by half the width,
 * with u running 0..1 along the curve and v 0 or 1 across it, joined by two triangles per gap.
 */
using UnityEngine;

// A flat ribbon mesh along a spline, facing back
public class BSplineMesh
{
	private Mesh mesh = new Mesh();

	public Mesh Mesh
	{
		get { return mesh; }
	}

	public void Build(BSpline spline, float width)
	{
		Vector3[] knots = spline.GetInterpArray.Array;
		int count = knots.Length;
		Vector3[] vertices = new Vector3[count * 2];
		Vector2[] uv = new Vector2[count * 2];
		int[] triangles = new int[(count - 1) * 6];

		for (int i = 0; i < count; ++i)
		{
			// Uses a central difference for the tangent; at the two ends it falls back to a
			// one-sided difference.
			Vector3 dir = knots[Mathf.Min(i + 1, count - 1)] - knots[Mathf.Max(i - 1, 0)];
			dir.Normalize();
			Vector3 normal = Vector3.Cross(dir, Vector3.back) * (width / 2f);
			float u = (float)i / (count - 1);

			vertices[i * 2] = knots[i] + normal;
			vertices[i * 2 + 1] = knots[i] - normal;
			uv[i * 2] = new Vector2(u, 0f);
			uv[i * 2 + 1] = new Vector2(u, 1f);

			if (i < count - 1)
			{
				int t = i * 6;
				int v = i * 2;
				triangles[t + 0] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}

		// Clearing first keeps old triangles from indexing past the new vertex array.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
