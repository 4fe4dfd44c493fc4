using UnityEngine;

/// <summary>
/// Drag handle for a MapSelector. A press turns on the map's drag flag and records the pointer
/// position. Each frame while dragging, the pointer's movement since the last frame is scaled down
/// and added to the map's DragOffset, until the mouse is released.
/// </summary>
public class MapDrag : GuiObject
{
	public MapSelector map;
	
	public Vector3 startPos;
	
	public override void OnInputPress ()
	{
		map.DoDrag = true;
		startPos = Utils.InputPosition;
		
		base.OnInputPress ();
	}
	
	void Update ()
	{	
		if (map.DoDrag)
		{
			Vector3 pos = Utils.InputPosition;
			
			// Together with the halving below, the movement is scaled by 1/40, so a 40-unit
			// pointer move shifts DragOffset by 1.
			pos = (pos - startPos) / 20.0f;
			
			startPos = Utils.InputPosition;
			
			pos/=2;
			
			map.DragOffset += pos;
		}
		
		if (!Utils.IsMousePressed())
		{
			map.DoDrag=false;
		}
	}
}
