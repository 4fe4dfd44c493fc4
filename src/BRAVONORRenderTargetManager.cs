/*
 * Sizes each render target as a fraction of the current screen, overriding the base manager's
 * choice per render target type.
 */
using UnityEngine;


public class BRAVONORRenderTargetManager : RenderTargetManager
{
	public override Vector2 RenderTargetSize(RenderTargetType rt)
	{
		// Integer division truncates before conversion, so a 1366x768 screen gives 341x192 for any
		// type without its own case.
		Vector2 ret = new Vector2(Screen.width/4,Screen.height/4);
		switch (rt)
		{
		case RenderTargetType.Store:
			ret = new Vector2(Screen.width/2,Screen.height/2);
			break;
		case RenderTargetType.Sideboard:
			ret = new Vector2(Screen.width/4,Screen.height/3);
			break;
		case RenderTargetType.Fullscreen:
			ret = new Vector2(Screen.width/4,Screen.height/3);
			break;
		}
		return ret;
	}

}
