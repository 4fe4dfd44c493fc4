/*
 * Sprite renderer for one lightning texture atlas. Each ID names a frame, and a static table
 * indexed by the ID's integer value holds that frame's UV rectangle. The table is shared by all
 * instances and filled by whichever constructor runs first. Draw methods look up the rect by ID or
 * raw index and pass it to the SpriteRender base's AddSprite or AddSpriteRotated, using defZ when
 * no depth is given. PadRect edits the shared table in place, so its changes reach every instance
 * and every later draw.
 */
using UnityEngine;

public class LightningAtlas : SpriteRender
{
	/// <summary>
	/// Depth used by the draw overloads that take no z; it stays 0 unless the float constructor
	/// sets it.
	/// </summary>
	private float defZ = 0.0f;
	
	#region Contstructors
	public LightningAtlas(float defaultZ)
	{
		defZ = defaultZ;
		InitializeUVRect();
	}
	
	public LightningAtlas()
	{
		InitializeUVRect();
	}
	#endregion
	
	#region UV Rect Info
	/// <summary>
	/// Sized by ID.None (20), so valid indices are 0 to 19, one per frame; indexing with None or
	/// any out-of-range number throws IndexOutOfRangeException.
	/// </summary>
	static Rect[] uvRect = new Rect[(int)ID.None];
	/// <summary>
	/// Set before the table is filled, so later constructors return at once and never overwrite
	/// rects already changed by PadRect.
	/// </summary>
	static bool initRect = false;
	
	private void InitializeUVRect()
	{
		//Only do this once.
		if( initRect == true )
			return;
		else
			initRect = true;
			
		// Each entry is written at its own ID's index, so the order of these assignments does not
		// matter.
		uvRect[(int)ID.LIGHTNINGBOLT3] = new Rect(0.3847656f, 0.3847656f, 0.6347656f, 0.4472656f);
		uvRect[(int)ID.LIGHTNINGBOLT] =  new Rect(0.6376953f, 0.3847656f, 0.8876953f, 0.4472656f);
		uvRect[(int)ID.LIGHTNINGORB5] =  new Rect(0, 0, 0.1894531f, 0.1894531f);
		uvRect[(int)ID.LIGHTNINGORB12] =  new Rect(0.1923828f, 0, 0.3818359f, 0.1894531f);
		uvRect[(int)ID.LIGHTNINGORB4] =  new Rect(0.3847656f, 0, 0.5742188f, 0.1894531f);
		uvRect[(int)ID.LIGHTNINGORB3] =  new Rect(0.5771484f, 0, 0.7666016f, 0.1894531f);
		uvRect[(int)ID.LIGHTNINGORB15] =  new Rect(0.7695313f, 0, 0.9589844f, 0.1894531f);
		uvRect[(int)ID.LIGHTNINGORB14] =  new Rect(0, 0.1923828f, 0.1894531f, 0.3818359f);
		uvRect[(int)ID.LIGHTNINGORB2] =  new Rect(0, 0.3847656f, 0.1894531f, 0.5742188f);
		uvRect[(int)ID.LIGHTNINGORB11] =  new Rect(0, 0.5771484f, 0.1894531f, 0.7666016f);
		uvRect[(int)ID.LIGHTNINGBOLT4] =  new Rect(0.3847656f, 0.4501953f, 0.6347656f, 0.5126953f);
		uvRect[(int)ID.LIGHTNINGORB16] =  new Rect(0, 0.7695313f, 0.1894531f, 0.9589844f);
		uvRect[(int)ID.LIGHTNINGORB8] =  new Rect(0.1923828f, 0.1923828f, 0.3818359f, 0.3818359f);
		uvRect[(int)ID.LIGHTNINGORB13] =  new Rect(0.3847656f, 0.1923828f, 0.5742188f, 0.3818359f);
		uvRect[(int)ID.LIGHTNINGORB10] =  new Rect(0.5771484f, 0.1923828f, 0.7666016f, 0.3818359f);
		uvRect[(int)ID.LIGHTNINGORB9] =  new Rect(0.7695313f, 0.1923828f, 0.9589844f, 0.3818359f);
		uvRect[(int)ID.LIGHTNINGORB7] =  new Rect(0.1923828f, 0.3847656f, 0.3818359f, 0.5742188f);
		uvRect[(int)ID.LIGHTNINGORB6] =  new Rect(0.1923828f, 0.5771484f, 0.3818359f, 0.7666016f);
		uvRect[(int)ID.LIGHTNINGORB1] =  new Rect(0.1923828f, 0.7695313f, 0.3818359f, 0.9589844f);
		uvRect[(int)ID.LIGHTNINGBOLT2] =  new Rect(0.6376953f, 0.4501953f, 0.8876953f, 0.5126953f);
	}

	public static int Length
	{
		get{ return uvRect.Length; }
	}
	
	/// <summary>
	/// Grows the frame by x on each horizontal side and y on each vertical side. For example, xMin
	/// 0.1 and xMax 0.3 with x = 0.01 become 0.09 and 0.31, so the width grows from 0.2 to 0.22;
	/// negative values shrink it. Indexing the array gives the stored struct itself, so the edit
	/// persists.
	/// </summary>
	public static void PadRect(LightningAtlas.ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;
	}
	
	/// <summary>
	/// Returns a copy of the Rect struct, so changing the result leaves the table untouched.
	/// </summary>
	public static Rect GetAtlasRect(LightningAtlas.ID id)
	{
		return uvRect[(int)id];
	}
	
	/// <summary>
	/// Instance overload that takes a raw index, with no range check beyond the array's own.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}
	#endregion

	/// <summary>
	/// Values double as table indices; None equals the frame count and also serves as the not-found
	/// result.
	/// </summary>
	public enum ID
	{
		LIGHTNINGBOLT3 = 0	,
		LIGHTNINGBOLT	=	1	,
		LIGHTNINGORB5 =	2	,	
		LIGHTNINGORB12 =	3	,
		LIGHTNINGORB4 =	4	,
		LIGHTNINGORB3 =	5	,
		LIGHTNINGORB15	=	6	,
		LIGHTNINGORB14 =	7	,
		LIGHTNINGORB2 =	8	,
		LIGHTNINGORB11	=	9	,
		LIGHTNINGBOLT4	=	10	,
		LIGHTNINGORB16	=	11	,
		LIGHTNINGORB8	=	12	,
		LIGHTNINGORB13	=	13	,
		LIGHTNINGORB10	=	14	,
		LIGHTNINGORB9	=	15	,
		LIGHTNINGORB7	=	16	,
		LIGHTNINGORB6	=	17	,
		LIGHTNINGORB1	=	18	,
		LIGHTNINGBOLT2	=	19	,
		None = 20,
	}
	
	#region Render Sprite Functionality
	//Uses the provided rect, this rect is set by the ID's
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		// The rect is passed by ref, so AddSprite receives the table slot itself rather than a
		// copy.
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
	}
	
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
	}
	
	public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[(int)id]);
	}
	
	public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[(int)id]);
	}
	
	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
	}
	
	public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[index]);
	}
	
	public bool DrawSpriteRotated(int index, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[index]);
		
	}
	
	public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[index]);
	}
	
	public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[index]);
	}
	
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[index]);
	}
	#endregion
	
	/// <summary>
	/// Linear, case-insensitive match of enum names over indices 0 to 19. For example,
	/// "lightningorb7" returns LIGHTNINGORB7 (16), and an unknown name returns None. A null name
	/// throws NullReferenceException at ToLower.
	/// </summary>
	public static ID FindIDFromName(string name)
	{
		for (int i=0; i<Length; ++i)
		{
			ID id = (ID)i;
			if (id.ToString().ToLower() == name.ToLower())
				return id;
		}
		return ID.None;
	}
}
