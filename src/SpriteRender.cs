/*
 * Builds one dynamic mesh of textured quads. Callers reserve a fixed number of quads with Setup,
 * call ClearSprites, append quads through AddSprite, AddSpriteRotated, DrawLineSegment or
 * DrawLine, and then FinalizeSprite uploads the arrays to the mesh. Each quad owns four
 * consecutive vertices and six consecutive triangle indices, and each add method checks the
 * remaining capacity and returns false instead of writing past it. The triangle buffer is written
 * once in Setup, and unused quads are hidden by collapsing their vertices to the origin.
 * Registered SpriteProxy objects are asked to draw in sort order in LateUpdate, before finalizing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SpriteRender : MonoBehaviour {

	public enum EndCap
	{
		None,
		Point
	}

	private Mesh mesh;
	private Vector3[] vertices;
	private Vector2[] uv;
	private int[] triangles;
	private Color[] colors;

	/// <summary>
	/// Capacity in quads. It stays 0 until Setup runs, which is how ClearSprites detects first use.
	/// </summary>
	private int maximumSprites = 0;
	private int activeSprites = 0;
	/// <summary>
	/// Write cursor into the vertex, uv and color arrays. FinalizeSprite moves it to the end while
	/// zeroing, so new quads need a ClearSprites first.
	/// </summary>
	private int nextVertex = 0;
	private int nextIndex = 0;
	private bool dirty = false;
	private bool calcNormals = false;
	
	/// <summary>
	/// Angle offsets that AddSpriteRotated uses to place corners a quarter turn apart.
	/// </summary>
	private float halfPI = Mathf.PI / 2.0f;
	private float oneAndHalfPI = Mathf.PI * 1.5f;
	private float oneQuarterPI = Mathf.PI / 4.0f;

	protected Rect fullUV = new Rect (0, 0, 1, 1);

	/// <summary>
	/// Keyed by sort order plus a small insertion offset. SortedDictionary iterates keys in
	/// ascending order, which sets the draw order in LateUpdate.
	/// </summary>
	SortedDictionary<double, SpriteProxy> proxyList;

	public int MaxSprites {
		get {
			return maximumSprites;
		}
	}

	public void AddSpriteProxy(SpriteProxy proxy)
	{
		if (proxyList == null)
		{
			proxyList = new SortedDictionary<double, SpriteProxy>();
		}

		// When capacity is below the registered proxies plus two, Setup rebuilds with room for
		// count + 4 quads (6 proxies gives 10). The current normals and color settings are kept.
		if (maximumSprites < proxyList.Count + 2)
		{
			Setup ((proxyList.Count + 4), calcNormals, ((colors != null)?true:false));
		}
		// The offset keeps keys unique when sort orders match, since Add throws on a duplicate
		// key. A proxy with sortOrder 5 added when 3 are registered gets 5.0000003, so it draws
		// after earlier ones with the same order.
		proxyList.Add (proxy.sortOrder + (proxyList.Count * .0000001), proxy);

		isProxyDirty = true;
	}

	bool isProxyDirty = false;
	public void DirtySpriteProxy()
	{
		isProxyDirty = true;
	}

	/// <summary>
	/// Replaces the mesh and every array, so quads already written are discarded. The normals and
	/// colors flags decide whether FinalizeSprite recalculates normals and uploads vertex colors.
	/// </summary>
	public void Setup( int maxSprites, bool normals = false, bool colors = false )
	{
		if(mesh)
			Destroy(mesh);
		mesh = new Mesh();
		MeshFilter mf = GetComponent<MeshFilter>();
		if(mf)
			mf.mesh = mesh;

		maximumSprites = maxSprites;
		calcNormals = normals;
		vertices = new Vector3[ maxSprites * 4 ];
		uv = new Vector2[ maxSprites * 4 ];
		triangles = new int[ maxSprites * 6 ];

		if (colors == true) 
		{
			this.colors = new Color[maxSprites * 4];
		}
		else
		{
			this.colors = null;
		}

		nextIndex = 0;
		int vertexIndex = 0;
		// Quad k uses vertices 4k to 4k+3, with corners 0 and 3 opposite, as triangles (0,2,1) and
		// (1,2,3). For quad 2, that is entries 12 to 17 referencing vertices 8 to 11.
		for (; nextIndex < triangles.Length; nextIndex += 6) {
			triangles[nextIndex + 0] = vertexIndex + 0;
			triangles[nextIndex + 1] = vertexIndex + 2;
			triangles[nextIndex + 2] = vertexIndex + 1;
			triangles[nextIndex + 3] = vertexIndex + 1;
			triangles[nextIndex + 4] = vertexIndex + 2;
			triangles[nextIndex + 5] = vertexIndex + 3;
			vertexIndex += 4;
		}
	}

	/// <summary>
	/// Picks a cell from a grid of width columns and height rows inside srcRect, counting rows from
	/// the top. Frame 5 in a 4x4 grid over the full texture gives column 1, row 1, cell size 0.25,
	/// u 0.25 and v 0.75.
	/// </summary>
	public Rect AnimatedAtlas( int frame, ref Rect srcRect, int width, int height )
	{
		if (width <= 0 || height <= 0)
			return fullUV;

		float txU = srcRect.width / width;
		float txV = srcRect.height / height;

		// calculate tile index given frame and animation strip size
		int tilingV = frame / width;
		int tilingU = frame - (tilingV * width);
		// convert to UV values for Mesh
		float u = srcRect.xMin + (tilingU * txU);
		float v = 1.0f - (srcRect.yMin + (tilingV * txV));

		// The width and height slots carry the far U and V (0.5 and 0.5 in the example) rather
		// than sizes. This matches how the add methods read uv.width and uv.height as the opposite
		// corner.
		return new Rect( u, v, u + txU, v - txV );
	}

	//-- This function is virtual in case anything inherits from sprite render as this is a common never overriden function
	public virtual void SetupOnFirstUse()
	{
	}

	/// <summary>
	/// Only rewinds the counters; old vertex data stays until it is overwritten or zeroed by
	/// FinalizeSprite. On an unset renderer, the SetupOnFirstUse hook runs first, and subclasses
	/// can use it to call Setup.
	/// </summary>
	public void ClearSprites()
	{
		if (maximumSprites == 0)
		{
			SetupOnFirstUse();
		}
		activeSprites = 0;
		nextIndex = 0;
		nextVertex = 0;
		dirty = true;
	}

	public bool AddSprite (float x1, float y1, float x2, float y2, float z, ref Rect uv) {		
		return AddSprite (x1, y1, x2, y2, z, ref uv, Color.white, null);
	}

	/// <summary>
	/// Corners go in the order (x1,y1), (x2,y1), (x1,y2), (x2,y2) to match the fixed triangle
	/// indices. Nothing is written when all quads are in use.
	/// </summary>
	public bool AddSprite (float x1, float y1, float x2, float y2, float z, ref Rect uv, Color c, Transform xfrm = null) {		
		if (activeSprites >= maximumSprites) return false;
		
		vertices [nextVertex].x = x1;
		vertices [nextVertex].y = y1;
		vertices [nextVertex].z = z;
		vertices [nextVertex + 1].x = x2;
		vertices [nextVertex + 1].y = y1;
		vertices [nextVertex + 1].z = z;
		vertices [nextVertex + 2].x = x1;
		vertices [nextVertex + 2].y = y2;
		vertices [nextVertex + 2].z = z;
		vertices [nextVertex + 3].x = x2;
		vertices [nextVertex + 3].y = y2;
		vertices [nextVertex + 3].z = z;

		// With a transform, corners are mapped from its local space into world space, so x1 to y2
		// and z act as local coordinates.
		if(xfrm != null)
		{
			vertices[nextVertex + 0] = xfrm.TransformPoint( vertices[nextVertex + 0] );
			vertices[nextVertex + 1] = xfrm.TransformPoint( vertices[nextVertex + 1] );
			vertices[nextVertex + 2] = xfrm.TransformPoint( vertices[nextVertex + 2] );
			vertices[nextVertex + 3] = xfrm.TransformPoint( vertices[nextVertex + 3] );
		}

		this.uv [nextVertex].x = uv.xMin;
		this.uv [nextVertex].y = uv.yMin;
		this.uv [nextVertex + 1].x = uv.width;
		this.uv [nextVertex + 1].y = uv.yMin;
		this.uv [nextVertex + 2].x = uv.xMin;
		this.uv [nextVertex + 2].y = uv.height;
		this.uv [nextVertex + 3].x = uv.width;
		this.uv [nextVertex + 3].y = uv.height;

		if(colors != null && colors.Length > 0)
		{
			colors[nextVertex] = colors[nextVertex + 1] = colors[nextVertex + 2] = colors[nextVertex + 3] = c;
		}

		nextVertex += 4;
		activeSprites++;
		dirty = true;

		return true;
	}

	public bool AddSpriteRotated (float x, float y, float z, float radius, float rotation, ref Rect uv) {		
		return AddSpriteRotated( x, y, z, radius, rotation, ref uv, Color.white );
	}

	public bool AddSpriteRotated (float x, float y, float z, float radius, float rotation, ref Rect uv, Color c) {		
		if (activeSprites >= maximumSprites) return false;
		
		// The added 1.25π puts corners on the diagonals. With rotation 0 and radius r, vertex 0
		// sits at 45°, 1 at 135°, 3 at 225° and 2 at 315°, each r from the centre, giving a square
		// of side r·√2.
		rotation += (oneAndHalfPI - oneQuarterPI);

		vertices [nextVertex + 2].x = (x + (radius * Mathf.Cos(rotation + halfPI)));
		vertices [nextVertex + 2].y = (y + (radius * Mathf.Sin(rotation + halfPI)));
		vertices [nextVertex + 2].z = z;

		vertices [nextVertex].x = (x + (radius * Mathf.Cos(rotation + Mathf.PI)));
		vertices [nextVertex].y = (y + (radius * Mathf.Sin(rotation + Mathf.PI)));
		vertices [nextVertex].z = z;

		vertices [nextVertex + 3].x = (x + (radius * Mathf.Cos(rotation)));
		vertices [nextVertex + 3].y = (y + (radius * Mathf.Sin(rotation)));
		vertices [nextVertex + 3].z = z;

		
		vertices [nextVertex + 1].x = (x + (radius * Mathf.Cos(rotation + oneAndHalfPI)));
		vertices [nextVertex + 1].y = (y + (radius * Mathf.Sin(rotation + oneAndHalfPI)));
		vertices [nextVertex + 1].z = z;
		
		this.uv [nextVertex].x = uv.xMin;this.uv [nextVertex].y = uv.yMin;
		this.uv [nextVertex + 1].x = uv.width;this.uv [nextVertex + 1].y = uv.yMin;
		this.uv [nextVertex + 2].x = uv.xMin;this.uv [nextVertex + 2].y = uv.height;
		this.uv [nextVertex + 3].x = uv.width;this.uv [nextVertex + 3].y = uv.height;
		
		if(colors != null)
		{
			colors[nextVertex] = colors[nextVertex + 1] = colors[nextVertex + 2] = colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty = true;
		
		return true;
	}

	/// <summary>
	/// Uses the same corner angles, but cosine is scaled by width and sine by height. With rotation
	/// 0, the corners land at (±0.707·width, ±0.707·height) around (x, y).
	/// </summary>
	public bool AddSpriteRotated (float x, float y, float z, float width, float height, float rotation, ref Rect uv, Color c) {		
		if (activeSprites >= maximumSprites) return false;
		
		rotation += (oneAndHalfPI - oneQuarterPI);
		
		vertices [nextVertex + 2].x = (x + (width * Mathf.Cos(rotation + halfPI)));
		vertices [nextVertex + 2].y = (y + (height * Mathf.Sin(rotation + halfPI)));
		vertices [nextVertex + 2].z = z;
		
		vertices [nextVertex].x = (x + (width * Mathf.Cos(rotation + Mathf.PI)));
		vertices [nextVertex].y = (y + (height * Mathf.Sin(rotation + Mathf.PI)));
		vertices [nextVertex].z = z;
		
		vertices [nextVertex + 3].x = (x + (width * Mathf.Cos(rotation)));
		vertices [nextVertex + 3].y = (y + (height * Mathf.Sin(rotation)));
		vertices [nextVertex + 3].z = z;
		
		
		vertices [nextVertex + 1].x = (x + (width * Mathf.Cos(rotation + oneAndHalfPI)));
		vertices [nextVertex + 1].y = (y + (height * Mathf.Sin(rotation + oneAndHalfPI)));
		vertices [nextVertex + 1].z = z;
		
		this.uv [nextVertex].x = uv.xMin;this.uv [nextVertex].y = uv.yMin;
		this.uv [nextVertex + 1].x = uv.width;this.uv [nextVertex + 1].y = uv.yMin;
		this.uv [nextVertex + 2].x = uv.xMin;this.uv [nextVertex + 2].y = uv.height;
		this.uv [nextVertex + 3].x = uv.width;this.uv [nextVertex + 3].y = uv.height;
		
		if(colors != null)
		{
			colors[nextVertex] = colors[nextVertex + 1] = colors[nextVertex + 2] = colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty = true;
		
		return true;
	}

	public bool DrawLineSegment (Vector3 start, Vector3 end, float width, ref Rect uv) {		
		return DrawLineSegment (start, end, Vector3.forward, width, ref uv, Color.white);
	}

	public bool DrawLineSegment (Vector3 start, Vector3 end, float width, ref Rect uv, Color c) {		
		return DrawLineSegment (start, end, Vector3.forward, width, ref uv, c);
	}

	/// <summary>
	/// Builds one quad of the given total width, offset along the cross product of the segment
	/// direction and direction. From (0,0,0) to (2,0,0) with width 1 and Vector3.forward, the
	/// normal is (0,-1,0), so vertex 0 lands at (0,0.5,0) and vertex 1 at (0,-0.5,0).
	/// </summary>
	public bool DrawLineSegment (Vector3 start, Vector3 end, Vector3 direction, float width, ref Rect uv, Color c) {		
		if (activeSprites + 1 >= maximumSprites) return false;

		width /= 2.0f;

		Vector3 diff = end - start;
		diff.Normalize ();
		Vector3 normal = Vector3.Cross (diff, direction);

		Vector3 p1 = normal * -width;
		Vector3 p2 = normal * width;

		vertices [nextVertex] = start + p1;
		vertices [nextVertex + 1] = start + p2;
		vertices [nextVertex + 2] = end + p1;
		vertices [nextVertex + 3] = end + p2;

		// U runs from xMin at the end vertices to uv.width at the start vertices, the reverse of
		// AddSprite's corner order.
		this.uv [nextVertex + 2].x = uv.xMin; this.uv [nextVertex + 2].y = uv.yMin;
		this.uv [nextVertex].x = uv.width; this.uv [nextVertex].y = uv.yMin;
		this.uv [nextVertex + 3].x = uv.xMin; this.uv [nextVertex + 3].y = uv.height;
		this.uv [nextVertex + 1].x = uv.width; this.uv [nextVertex + 1].y = uv.height;

		if(colors != null)
		{
			colors[nextVertex] = colors[nextVertex + 1] = colors[nextVertex + 2] = colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty = true;
		
		return true;
	}

	public bool DrawLine( ref Vector3[] points, float width, ref Rect uv )
	{
		return DrawLine(ref points, 0, points.Length, width, Vector3.back, ref uv, Color.white, EndCap.None );
	}
	public bool DrawLine( ref Vector3[] points, float width, ref Rect uv, Color c )
	{
		return DrawLine(ref points, 0, points.Length, width, Vector3.forward, ref uv, c, EndCap.None );
	}
	public bool DrawLine( ref Vector3[] points, int start, int end, float width, ref Rect uv, Color c )
	{
		return DrawLine(ref points, start, end, width, Vector3.forward, ref uv, c, EndCap.None );
	}

	/// <summary>
	/// Draws a polyline as one quad per segment between indices start and end. Consecutive quads
	/// meet at shared mitred corners, so the strip has no gaps at bends.
	/// </summary>
	public bool DrawLine( ref Vector3[] points, int start, int end, float width, Vector3 facing, ref Rect uv, Color c, EndCap cap )
	{
		// The shorter overloads pass points.Length as end, which clamps to the last index so every
		// segment is drawn. A single point gives spans 0 and returns false.
		start = Mathf.Clamp(start, 0, points.Length - 1);
		end = Mathf.Clamp(end, 0, points.Length - 1);

		int spans = end - start;
		if (activeSprites + spans > maximumSprites)
		{
			Utils.LogError( "not drawing. Length exceeded. Active: " + activeSprites + " Length: " + (spans) + " Max: " + maximumSprites );
			return false;
		}

		if( spans <= 0 )
			return false;

		width /= 2.0f;

		Vector3 diff = points [start + 1] - points [start];
		diff.Normalize ();

		// create a vectors
		Vector3 normal = Vector3.Cross (diff, facing);
		Vector3 p1 = normal * width;
		Vector3 p2 = normal * -width;
		
		Vector3 averagePointA = points[start] + p1;
		Vector3 averagePointB = points[start] + p2;
		
		// begin look-forward for averaging of line segments
		Vector3 nextDiff = diff;
		Vector3 diffAvg;
		Vector3 endPointA,endPointB;
		// U is spread evenly over the segments: xMin 0, xMax 1 and 4 spans give 0.25 per quad.
		float uvIncrement = (uv.xMax - uv.xMin) / (end - start);
		float u = uv.xMin;
		
		for (int i = start; i < end; i++) 
		{
			// Looks one segment ahead. The last segment reuses its own direction, so the final
			// edge stays square to it.
			if (i < end - 1) {
				nextDiff = points [i + 2] - points [i + 1];
				nextDiff.Normalize ();
			} else {
				nextDiff = diff;
			}
			
			diffAvg = nextDiff + diff;
			diffAvg.Normalize ();
			normal = Vector3.Cross (diffAvg, facing);
			// Dividing by the cosine of half the bend angle lengthens the offset, so both edges
			// stay a half width from the centre line. At a 90° turn the dot is about 0.707, and
			// the corner offset becomes about 1.41 times the half width.
			float multiplier = width / Vector3.Dot (diff, diffAvg);
			
			diff = nextDiff;
			p1 = normal * multiplier;
			p2 = normal * -multiplier;
			
			endPointA = points [i + 1] + p1;
			endPointB = points [i + 1] + p2;
			
			// Point caps collapse the first start edge and the last end edge to their midpoints,
			// turning the end quads into triangles.
			if (cap == EndCap.Point && i == start )
			{
				averagePointA = Vector3.Lerp( averagePointA, averagePointB, 0.5f );
				averagePointB = averagePointA;
			}

			if (cap == EndCap.Point && i == end - 1 )
			{
				endPointA = Vector3.Lerp( endPointA, endPointB, 0.5f );
				endPointB = endPointA;
			}




			// The start edge is the previous quad's end edge, so neighbouring quads share corner
			// positions.
			vertices [nextVertex] = averagePointA;
			vertices [nextVertex + 1] = averagePointB;
			vertices [nextVertex + 2] = endPointA;
			vertices [nextVertex + 3] = endPointB;
			
			averagePointA = endPointA;
			averagePointB = endPointB;



			this.uv [nextVertex + 2].x = u + uvIncrement; this.uv [nextVertex + 2].y = uv.yMin;
			this.uv [nextVertex].x = u; this.uv [nextVertex].y = uv.yMin;
			this.uv [nextVertex + 3].x = u + uvIncrement; this.uv [nextVertex + 3].y = uv.height;
			this.uv [nextVertex + 1].x = u; this.uv [nextVertex + 1].y = uv.height;

			if (cap == EndCap.Point && i == start) {
				this.uv [nextVertex].y = uv.yMin + uv.height / 2; //Hard Fix: the texture is not panned properly otherwise.
				this.uv [nextVertex + 1].y =  this.uv [nextVertex].y;//Hard Fix: the texture is not panned properly otherwise.
			
			}

			if (cap == EndCap.Point && i == end - 1) {
				//Hard Fix: the texture is not panned properly otherwise.
				this.uv [nextVertex + 2].y = uv.yMin + uv.height / 2; 
				this.uv [nextVertex + 3].y = this.uv [nextVertex + 2].y;//Hard Fix: the texture is not panned properly otherwise.
			}
			

			if(colors != null)
			{
				colors[nextVertex] = colors[nextVertex + 1] = colors[nextVertex + 2] = colors[nextVertex + 3] = c;
			}

			u += uvIncrement;

			nextVertex += 4;
			activeSprites++;
		}


		dirty = true;

		return true;
	}

	/// <summary>
	/// Uploads only when quads were added or cleared since the last upload, and only after Setup
	/// has allocated the arrays.
	/// </summary>
	public void FinalizeSprite()
	{
		if (!dirty || vertices == null)
			return;

		int vertexCount = maximumSprites * 4;
		// Vertices past the last added quad are moved to the origin, so their fixed triangles have
		// zero area and draw nothing.
		while (nextVertex < vertexCount)
		{
			vertices[nextVertex++] = Vector3.zero;
		}

		// Vertices are assigned before triangles so the indices refer to vertices the mesh already
		// holds, which a freshly created mesh needs.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;

		if (colors != null)
		{
			mesh.colors = colors;
		}

		mesh.RecalculateBounds();
		if (calcNormals)
			mesh.RecalculateNormals();

		dirty = false;
	}

	/// <summary>
	/// Runs after every Update call. Dirty proxies redraw in ascending key order, then the
	/// accumulated quads are uploaded.
	/// </summary>
	protected void LateUpdate()
	{
		if (proxyList != null && isProxyDirty)
		{
			foreach( var kvp in proxyList )
			{
				kvp.Value.DrawSprite();
			}
			isProxyDirty = false;
		}
		FinalizeSprite();
	}
}
