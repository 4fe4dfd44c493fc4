/*
 * Tracks which tiles of a pageWidth by pageHeight grid over a world rectangle have changed, and
 * builds a mesh of quads that covers only those tiles. Callers report changed areas in
 * origin-centred world coordinates through AddDirtyRect. Each newly dirty tile is flagged in the
 * current FrameBuffer slot, and its two triangles are appended to faces. LateUpdate also appends
 * tiles that are still flagged in another slot of the ring, so a change is drawn for `frames`
 * consecutive frames. It then uploads the triangle list, and OnRenderObject empties that list and
 * advances the ring.
 */
using System;
using UnityEngine;

/// <summary>
/// A ring of per-frame dirty flag sets with one bool per tile. `current` selects the slot that
/// receives new marks.
/// </summary>
internal class FrameBuffer
{
	private struct Buffer
	{
		private bool[] dirtyList;
		private int tileCount;
		
		public Buffer(int size)
		{
			tileCount = size;
			dirtyList = new bool[tileCount];
		}
		
		public void InvalidateAll()
		{
			for (int i = 0; i < tileCount; i++)
			{
				dirtyList[i] = true;
			}
		}
		
		public bool IsTileDirty(int tileIndex)
		{
			return dirtyList[tileIndex];
		}
		
		public void DirtyTile(int tileIndex)
		{
			dirtyList[tileIndex] = true;
		}
		
		public void ClearBuffer()
		{
			for (int i = 0; i < tileCount; i++)
			{
				dirtyList[i] = false;
			}
		}
	};
	
	/// <summary>
	/// Slots are structs read and written through array indexing, so every call acts on the stored
	/// element.
	/// </summary>
	private Buffer[] frameBuffer;
	private int current;
	private int totalFrames;
	
	public FrameBuffer(int bufferSize, int frames)
	{
		frameBuffer = new Buffer[frames];
		for ( int i = 0; i < frames; i++ )
		{
			frameBuffer[i] = new Buffer(bufferSize);
		}
		
		totalFrames = frames;
		current = 0;
		// With current at 0, fully dirtying the last slot makes IsBackTileDirty report every tile
		// on the first frame, so the whole grid is drawn once at start.
		frameBuffer[frames-1].InvalidateAll();
	}
	
	public void NextFrame()
	{
		current ++;
		if ( current >= totalFrames )
			current = 0;
		// Clearing the slot being entered drops the marks it held from `frames` frames ago.
		frameBuffer[current].ClearBuffer();
	}
	
	public bool IsTileDirty(int tileIndex)
	{
		return frameBuffer[current].IsTileDirty(tileIndex);
	}
	
	/// <summary>
	/// True when some other slot has the tile and the current slot does not. For example, with
	/// frames 2, current 1 and the tile set only in slot 0, the result is true. Once AddDirtyTile
	/// marks the tile in slot 1 it becomes false, which keeps its faces from being appended twice
	/// in one frame.
	/// </summary>
	public bool IsBackTileDirty(int tileIndex)
	{
		bool dirty = false;
		for ( int i = 0; i < totalFrames; i++ )
		{
			if ( i != current )
			{
				dirty |= frameBuffer[i].IsTileDirty(tileIndex);
			}
			if ( dirty )
				break;
		}
		return dirty && ( !frameBuffer[current].IsTileDirty(tileIndex) );
	}
	
	public void DirtyTile(int tileIndex)
	{
		frameBuffer[current].DirtyTile(tileIndex);
	}
};

public class DirtyRect : MonoBehaviour
{
	public bool drawGizmo;
	public int pageWidth = 2;
	public int pageHeight = 2;
	public float worldWidth = 50.0f;
	public float worldHeight = 32.0f;
	public int frames = 2;
	
	public float tileWidth;
	public float tileHeight;
	public float worldOffsetX = 1.0f;
	public float worldOffsetY = 1.0f;
    private int maxFaces;
    private int maxVertices;
    private int vertexCount;
    private int faceCount;
	private Vector3[] vertices;
	private Vector2[] uv;
	private int[] faces;
	private Mesh mesh;
	
	private FrameBuffer frameBuffer;
	
	private int maxTiles;
	
	private int frameNumber;
	
	/// <summary>
	/// Found lazily on first read. Unity's overloaded bool test makes a destroyed instance trigger
	/// a fresh search.
	/// </summary>
	private static DirtyRect s_dirty;
    public static DirtyRect Instance
    {
        get
        {
            if (!s_dirty)
            {
                s_dirty = FindObjectOfType(typeof(DirtyRect)) as DirtyRect;
            }
            return s_dirty;
        }
    }
	
	/// <summary>
	/// Maps a tile to the top-left corner of its cell in the (pageWidth+1)-wide vertex grid and
	/// appends two triangles. Example: with pageWidth 2, tile 3 is row 1, col 1, startVertex 1+3=4,
	/// giving triangles (5,4,7) and (5,7,8). Appends stop once the fixed faces array is full.
	/// </summary>
	private void AddDirtyFaces(int tileIndex)
	{
		int row = tileIndex / pageWidth;
		int col = tileIndex - (row * pageWidth);
		int vertexWidth = pageWidth + 1;
		
		int startVertex = col + (row * vertexWidth);
		
		if(startVertex + vertexWidth + 1 >= vertexCount)
		{
			Utils.LogError("Invalid vertex generated for : " + col + "," + row + " vertex Width: " + vertexWidth + " Start Vertex: " + startVertex + " Max vertices: " + vertexCount);
			return ;
		}

        if ((faceCount + 6) > maxFaces)
            return;

        faces[faceCount] = (startVertex + 1);
		faces[faceCount+1] = startVertex;
		faces[faceCount+2] = (startVertex + vertexWidth);
		faces[faceCount+3] = (startVertex + 1);
		faces[faceCount+4] = (startVertex + vertexWidth);
		faces[faceCount+5] = (startVertex + vertexWidth + 1);

        faceCount += 6;
	}
	
	/// <summary>
	/// Out-of-range tiles are ignored, so callers may pass cells beyond the grid edge. Faces are
	/// added only the first time a tile is marked in the current frame.
	/// </summary>
	private void AddDirtyTile(int x, int y)
	{		
		if (x < 0 || x >= pageWidth)
		{
			return;
		}
		
		if (y < 0 || y >= pageHeight)
		{
			return;
		}

		int tileIndex = x + (y * pageWidth);
		if (!frameBuffer.IsTileDirty(tileIndex))
		{
			frameBuffer.DirtyTile(tileIndex);
			AddDirtyFaces(tileIndex);
		}
	}
	
	/// <summary>
	/// Adding the half-size offsets moves origin-centred coordinates into 0..world size. The
	/// truncating casts then pick the first and last tile touched. Example: worldWidth 50,
	/// pageWidth 1 gives tileWidth 50, so x -10, w 5 becomes 15..20 and touches tile 0 only. The
	/// do-while loops visit at least one tile even when w or h is zero. tileWidth and tileHeight
	/// come from BuildVertexList, so Awake must have run first.
	/// </summary>
	public void AddDirtyRect(float x, float y, float w, float h)
	{
		x += worldOffsetX;
		y += worldOffsetY;
		int firstTileX = (int)(x / tileWidth);
		int lastTileX = (int)((x + w) / tileWidth);

		int tileY = (int)(y / tileHeight);
		int lastTileY = (int)((y + h) / tileHeight);

		do
		{
			int tx = firstTileX;
			do
			{
				AddDirtyTile(tx, tileY);
				tx ++;
			} while(tx <= lastTileX);
			tileY ++;
		} while(tileY <= lastTileY);
	}
	
	private void BuildVertexList()
	{
		tileWidth = worldWidth / pageWidth;
		tileHeight = worldHeight / pageHeight;
		
		vertexCount = 0;
		
		// Stepping a float by tileHeight accumulates rounding error. The +1 margin keeps the row
		// at exactly worldHeight from being skipped. With worldWidth 50 and pageWidth 1, vx takes
		// 0 and 50, giving two columns.
		for(float vy = 0; vy <= (worldHeight + 1); vy += tileHeight)
		{
			for(float vx = 0; vx <= (worldWidth + 1); vx += tileWidth)
			{
				vertices[vertexCount].x = (vx - worldOffsetX);
				vertices[vertexCount].y = (vy - worldOffsetY);
				vertices[vertexCount].z = 0;
				
				uv[vertexCount].x = vx / worldWidth;
				uv[vertexCount].y = vy / worldHeight;
				vertexCount ++;
			}
		}
		// An extra vertex is placed in the slot after the grid, which is why the arrays hold
		// maxVertices+1 entries. ClearDirtyList points unused index slots at it, so those
		// triangles collapse to a single point.
		vertices[vertexCount].x = worldWidth * 2;
		vertices[vertexCount].y = worldHeight * 2;
		vertices[vertexCount].z = 0;
		uv[vertexCount].x = 0;
		uv[vertexCount].y = 0;
	}
	
	public void InvalidateAll()
	{
		for ( int j = 0; j < pageHeight; j++ )
		{
			for ( int i = 0; i < pageWidth; i++ )
			{
				AddDirtyTile(i,j);	
			}
		}
	}
	// Use this for initialization
	void Awake ()
	{
        if (Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.WindowsPlayer
            )
        {
            pageWidth = 1;
            pageHeight = 1;
        }

        pageWidth = 1;
        pageHeight = 1;

        frames = 2;

        // Six indices per tile form its two triangles. The vertex grid is one larger than the tile
        // grid in each direction.
        maxTiles = ((pageWidth) * (pageHeight));
		frameBuffer = new FrameBuffer(maxTiles, frames);
		maxVertices = (pageWidth + 1) * (pageHeight + 1);
		maxFaces = (pageWidth) * (pageHeight) * 6;
        vertices = new Vector3[maxVertices + 1];
        uv = new Vector2[maxVertices + 1];
        faces = new int[maxFaces];
		
		worldOffsetX = worldWidth / 2.0f;
		worldOffsetY = worldHeight / 2.0f;
		BuildVertexList();
		ClearDirtyList();
	}
	
	// Use this for initialization
	void Start ()
	{
        mesh = new Mesh();
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if ( filter )
		{
			filter.mesh = mesh;
		}
		// Triangles are not set here; LateUpdate assigns them every frame from faces.
		mesh.vertices = vertices;
        mesh.uv = uv;
		this.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
	}
	
	void ClearDirtyList()
	{
		// Filling with vertexCount, the parking vertex's index, turns every unused slot into a
		// zero-area triangle. The mesh can therefore always take the full array.
		for ( int i = 0; i < maxFaces; i++ )
		{
			faces[i] = vertexCount;
		}
		faceCount = 0;
	}
	
	void LateUpdate ()
	{		
		if(frameBuffer == null)
			return;
		
		for ( int i = 0; i < maxTiles; i ++ )
		{
			// Re-adds tiles flagged in earlier slots but not yet this frame, so they are drawn on
			// the following frames too.
			if ( frameBuffer.IsBackTileDirty(i) )
			{
				AddDirtyFaces(i);
			}	
		}
		mesh.triangles = faces;
		mesh.RecalculateBounds();
	}
	
	void OnRenderObject()
	{
		// Runs after rendering. The faces and the frame slot are reset so the next frame starts
		// collecting from empty.
		ClearDirtyList();
		if (frameBuffer != null)
			frameBuffer.NextFrame();
		frameNumber++;
	}
}
