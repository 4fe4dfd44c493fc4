/*
 * Releasing the pointer on the background lets the linked text entry accept input, then raises the
 * usual release event.
 */
using UnityEngine;


public class GuiTextBackgroundObject : GuiObject
{
	public GuiTextEntry text;
	
	public override void OnInputRelease( bool releasedOverObject )
	{
		if( text != null )
		{
			text.AcceptInput = true;
		}
		
		base.OnInputRelease( releasedOverObject );
	}
}
