/*
 * A sprite renderer for a marble texture atlas laid out in cells of a 7-column grid. A static
 * table built once maps each ID to its cell, and the draw methods pass that cell to SpriteRender.
 */
using UnityEngine;

public class MarbleAtlas : SpriteRender
{
	private const int c_Columns = 7;

	#region UV Rect Info
	/// <summary>
	/// This is filled when the class is first used, with one entry per ID below None.
	/// </summary>
	static Rect[] uvRect = InitializeUVRect();

	// The cells sit in rows of c_Columns, in ID order
	private static Rect[] InitializeUVRect()
	{
		// None is 46, so it is the cell count. Passing None, or any higher value, to GetAtlasRect
		// or the draw methods indexes past this array.
		Rect[] rects = new Rect[(int)ID.None];
		float size = 1.0f / c_Columns;
		for (int i = 0; i < rects.Length; ++i)
		{
			// For example, ID 8 falls in column 1 of row 1, giving u = 1/7 and v = 1/7. ID 45
			// gives u = 3/7 and v = 6/7.
			float u = (i % c_Columns) * size;
			float v = (i / c_Columns) * size;
			rects[i] = new Rect(u, v, u + size, v + size);
		}
		return rects;
	}

	public static Rect GetAtlasRect(MarbleAtlas.ID id)
	{
		return uvRect[(int)id];
	}
	#endregion

	public enum ID
	{
		ANVIL = 0,
		APPLES = 1,
		BATS = 2,
		BLACKCAT = 3,
		BLUEEGG = 4,
		BLUESTEEL = 5,
		CHERRIES = 6,
		CHERRYBLOSSOM2 = 7,
		CHURCH = 8,
		COFFEEPOT = 9,
		CORN = 10,
		CORNSTALKS = 11,
		CROW = 12,
		FOGGYTREE = 13,
		GREENAPPLE = 14,
		GREENGRANITE = 15,
		GREENWAVE = 16,
		HARVEST = 17,
		HORSE = 18,
		ICE = 19,
		ICHABOD = 20,
		JACKOLANTERN2 = 21,
		LASER = 22,
		LEAVES = 23,
		LOCK = 24,
		LOCK2 = 25,
		MAPLELEAF = 26,
		MARBLEHIGHLIGHT128 = 27,
		MARBLEHIGHLIGHT64 = 28,
		MARBLEHIGHLIGHT96 = 29,
		ORANGEJACKOLANTERN = 30,
		ORANGEPUMPKIN = 31,
		OWL = 32,
		PEBBLE = 33,
		REDAPPLE = 34,
		REDWAVE = 35,
		REDYELLOW = 36,
		SCARECROW = 37,
		SCGSIGNATURE = 38,
		SCHOOLBELL = 39,
		SCHOOLBOOKS = 40,
		SKULL = 41,
		SPIDER = 42,
		TOMBSTONE = 43,
		TWIRL = 44,
		WHITEPUMPKIN = 45,
		None = 46,
	}

	#region Render Sprite Functionality
	//Uses the provided rect, this rect is set by the ID's
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		// This returns whatever AddSprite returns for the corners given and the ID's cell.
		return AddSprite(x1, y1, x2, y2, 0.0f, ref uvRect[(int)id]);
	}

	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		// Only the x, y and z of pos are used, and they are passed as separate values.
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
	}
	#endregion
}
