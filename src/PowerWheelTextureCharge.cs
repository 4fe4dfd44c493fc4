/*
 * Shows the power wheel's charge as a disc mesh whose segment count, radius and UV radius grow
 * with the level's wheel percentage. It also shows or hides the powerup icons and the percent
 * label. Update reads the target percentage each frame. When the target differs from the displayed
 * value, Update takes the step size from the remaining gap, and AnimatePercent moves
 * currentPercent toward the target in real time. RebuildMesh then rebuilds the fan. The icon
 * matching the current powerup type animates in and the others animate out. The percent label
 * shows only when no powerup is held and the wheel is charged.
 */
using UnityEngine;

public class PowerWheelTextureCharge : MonoBehaviour
{
	public float animateRate = 0.5f;
	public float meshRadiusMax = 1;
	public float uvRadiusMax = 1;
	public float uvRadiusMin = 0;
	public bool animateCharge = false;
	
	public int meshMinSegments = 8;
	public int meshMaxSegments = 16;
	public Texture2D sourceTexture;

	public GameObject lightningObject;
	public GameObject fireObject;
	public GameObject percentObject;
	public GameObject bombObject;
	public GameObject hourglassObject;
	public CCText percentText;

	/// <summary>
	/// True while currentPercent is stepping toward a target; Update clears it when the target
	/// moves, so the step is recomputed.
	/// </summary>
	public bool IsAnimating = false;

	private float currentPercent = 0;

	/// <summary>
	/// The gap between target and displayed percent when animation began; each step adds this times
	/// the real-time delta times animateRate.
	/// </summary>
	private float textureDif = 0.0f;
	private float lastPercent = 0.0f;

	private Color32[] originalBits;
	private Color32[] writeBits;
	private Texture2D texture;

	private Mesh mesh;
	private Vector3[] vertices;
	private Vector2[] uv;
	private int[] triangles;

	private Timers.RealDelta realTime = new Timers.RealDelta();

	/// <summary>
	/// Builds a triangle fan with vertex 0 at the centre and segments+1 rim vertices. The rim
	/// starts at +y and runs clockwise, with x from sin and y from cos. For example, 8 segments
	/// give a step of π/4, 10 vertices and 8 triangles.
	/// </summary>
	private void RebuildMesh(int segments, float radius, float uvRadius)
	{
		float step = (2.0f * Mathf.PI)/ segments;
		vertices = new Vector3[segments + 2];
		uv = new Vector2[segments + 2];
		triangles = new int[(segments + 2) * 3];

		vertices[0] = Vector3.zero;
		uv[0].x = 0.5f;
		uv[0].y = 0.5f;
		
		int vertCounter = 1;
		float currentSeg = 0.0f;
		for (int i = 0; i <= segments; i++)
		{
			vertices[vertCounter].x = Mathf.Sin (currentSeg) * radius;
			vertices[vertCounter].y = Mathf.Cos (currentSeg) * radius;
			vertices[vertCounter].z = 0.0f;
			
			uv[vertCounter].x = 0.5f + Mathf.Sin (currentSeg) * 0.5f * uvRadius;
			uv[vertCounter].y = 0.5f + Mathf.Cos (currentSeg) * 0.5f * uvRadius;
			vertCounter++;
			currentSeg += step;
		}
		
		int indexCounter = 0;
		for (int i = 1; i <= segments; i++)
		{
			triangles[indexCounter] = 0;
			triangles[indexCounter + 1] = i;
			triangles[indexCounter + 2] = i + 1;

			// The last triangle closes back to rim vertex 1 instead of using the duplicated final
			// rim vertex.
			if (i == segments)
				triangles[indexCounter + 2] = 1;

			indexCounter += 3;
		}

		// Clearing the triangles first keeps Unity from rejecting new vertex arrays while old
		// indices still point past their length.
		mesh.triangles = null;
		mesh.vertices = null;
		mesh.uv = null;

		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
	}

	private void AnimatePercent(bool forceRebuild)
	{
		float newPercent = LevelState.Instance.PowerWheelPercentage;

		if (animateCharge && !forceRebuild)
		{
			// Direction is fixed before stepping, so overshooting the target from either side
			// snaps to it and ends the animation.
			bool up = (currentPercent < newPercent);
			
			currentPercent += textureDif * realTime.Delta * animateRate;
			
			if ((up && currentPercent > newPercent)
			    || (!up && currentPercent < newPercent))
			{
				IsAnimating = false;
				currentPercent = newPercent;
			}
		}
		else
		{
			// Without animation, or when forced, the display jumps straight to the target.
			currentPercent = newPercent;
		}
	}

	private void RebuildTexture(bool forceRebuild)
	{
		float newPercent = LevelState.Instance.PowerWheelPercentage;

		if (animateCharge && !forceRebuild)
		{
			bool up = (currentPercent < newPercent);
			
			currentPercent += textureDif * realTime.Delta * animateRate;
			
			if ((up && currentPercent > newPercent)
			    || (!up && currentPercent < newPercent))
			{
				IsAnimating = false;
				currentPercent = newPercent;
			}
		}
		else
		{
			currentPercent = newPercent;
		}

		// The radius is currentPercent of half the width, squared so pixels can be tested against
		// squared distance. For example, width 128 at 0.5 gives 32, so r is 1024. Pixels outside
		// become transparent.
		float r = texture.width/2.0f * currentPercent;
		r *= r;
		int height = texture.height;
		int width = texture.width;
		
		Vector2 center = new Vector2(width / 2.0f, height / 2.0f);
		Vector2 offset = new Vector2(0,0);
		
		int currPixel = 0;

		offset -= center;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < height; x++)
			{
				offset.x = x;
				offset.y = y;
				offset -= center;
				if (offset.sqrMagnitude < r)
				{
					writeBits[currPixel] = originalBits[currPixel];
				}
				else
				{
					writeBits[currPixel].a = 0;
					writeBits[currPixel].r = 255;
					writeBits[currPixel].b = 0;
					writeBits[currPixel].g = 0;
				}
				
				currPixel++;
			}
		}
		
		texture.SetPixels32(writeBits);
		texture.Apply();
	}

	/// <summary>
	/// Animates obj out unless its type is the current powerup; in that case obj is activated and
	/// animated in. A null obj is skipped.
	/// </summary>
	private void SetObjectActive(GameObject obj, BallRenderer.BallType bt, BallRenderer.BallType target)
	{
		if (obj == null) return;

		if (bt != target)
		{
			obj.GetComponent<AnimateZoomFade>().AnimateOut(false, true, true);
		}
		else
		{
			Utils.SetObjectActive(obj, true, true);
			obj.GetComponent<AnimateZoomFade>().AnimateIn(false, false, true);
		}
	}

	void Start()
	{
		BallRenderer.BallType bt = BallRenderer.Instance.GetPowerupType();

		SetObjectActive(bombObject, bt, BallRenderer.BallType.Bomb);
		SetObjectActive(fireObject, bt, BallRenderer.BallType.Fire);
		SetObjectActive(hourglassObject, bt, BallRenderer.BallType.Hourglass);
		SetObjectActive(lightningObject, bt, BallRenderer.BallType.Lightning);

		mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		// Starts with a zero-radius mesh, so nothing shows until Update sees a percentage other
		// than the initial zero.
		RebuildMesh(8, 0, 0);
	}

	/// <summary>
	/// Supplies the value for the %percent% key: charges over eight as a whole percent, truncated
	/// and clamped to 0–100. Other keys return null. For example, 3 charges give 37.
	/// </summary>
	string parsePercent(ref string key)
	{
		if (key == "%percent%")
		{
			int percNum = (int)((LevelState.Instance.PowerWheelCharges / 8.0f) * 100.0f);
			percNum = Mathf.Clamp(percNum, 0, 100);
			
			return percNum.ToString();
		}
		return null;
	}

	void Update()
	{
		float deltaTime = realTime.Delta;

		float newPercent = LevelState.Instance.PowerWheelPercentage;

		BallRenderer.BallType bt = BallRenderer.Instance.GetPowerupType();
		
		SetObjectActive(bombObject, bt, BallRenderer.BallType.Bomb);
		SetObjectActive(fireObject, bt, BallRenderer.BallType.Fire);
		SetObjectActive(hourglassObject, bt, BallRenderer.BallType.Hourglass);
		SetObjectActive(lightningObject, bt, BallRenderer.BallType.Lightning);

		Utils.SetObjectActive(percentObject, bt == BallRenderer.BallType.None && LevelState.Instance.IsPowerWheelCharged, true);
			
		percentText.Text = Localize.GetCustomFormattedString("percent", null, new StringFormatter.ParseString(parsePercent));

		if (newPercent != currentPercent)
		{
			// A target that moved since last frame forces the step to be recomputed from the new
			// gap.
			if (lastPercent != newPercent)
			{
				IsAnimating = false;
			}
			if (IsAnimating == false)
			{
				textureDif = newPercent - currentPercent;

				IsAnimating = true;
			}

			AnimatePercent(false);
			// With the default settings at 0.5, this gives 12 segments, radius 0.5 and UV radius
			// 0.5.
			RebuildMesh((int)Mathf.Lerp(meshMinSegments, meshMaxSegments, currentPercent), 
			            Mathf.Lerp(0, meshRadiusMax, currentPercent),
			            Mathf.Lerp(uvRadiusMin, uvRadiusMax, currentPercent)
			            );
		}
		// Kept so the next frame can tell whether the target changed.
		lastPercent = newPercent;
	}
}
