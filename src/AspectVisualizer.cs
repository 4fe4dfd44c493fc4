/*
 * Draws a red wireframe box in the scene view. The box matches the area an orthographic camera
 * covers at the aspect ratio of the current ScreenManager display style, so layouts can be checked
 * against each screen shape.
 */
using UnityEngine;


public class AspectVisualizer : MonoBehaviour {

	public bool showRealAspect = false;

	private float GetAspectFromStyle(ScreenManager.DisplayStyle style)
	{
		switch (style)
		{
		case ScreenManager.DisplayStyle.Landscape1610:
			return 1.6f;
		case ScreenManager.DisplayStyle.Landscape169:
			return 16.0f / 9.0f;
		case ScreenManager.DisplayStyle.Landscape32:
			return 1.5f;
		case ScreenManager.DisplayStyle.Landscape43:
			return 4.0f / 3.0f;
		case ScreenManager.DisplayStyle.Portrait1610:
			return 0.625f;
		case ScreenManager.DisplayStyle.Portrait169:
			return 9.0f / 16.0f;
		case ScreenManager.DisplayStyle.Portrait32:
			return 0.6666667f;
		case ScreenManager.DisplayStyle.Portrait43:
			return 3.0f / 4.0f;
		}
		
		// And by default... We never know anything, so use a square.
		return 1;
	}

	void OnDrawGizmos( )
	{
		if (GetComponent<Camera>() == null)
		{
			Utils.LogError( "Aspect Visualizer should be attached to a camera.");
			return ;
		}

		Gizmos.color = Color.red;

		Vector3 size = new Vector3( 1, 1, 1 );

		// Orthographic size is half the view height. A size of 5 with Landscape169 gives a box 10
		// tall and about 17.78 wide, and an unknown style gives a square.
		size.y = GetComponent<Camera>().orthographicSize * 2.0f;
		size.x = size.y * GetAspectFromStyle( ScreenManager.GetDisplayStyle );

		Gizmos.DrawWireCube( transform.position, size );
	}
}
