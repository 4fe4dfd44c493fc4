/*
 * Base component for clickable GUI elements. An input dispatcher calls the OnInput methods, which
 * raise hover, move, press and release events for listeners such as material swappers, and
 * subclasses override them to add their own behavior. The component also holds tooltip and repeat
 * settings, looks up and caches its parent dialog, and computes points in front of the element
 * relative to the GUI manager.
 */
using UnityEngine;
using System;


[AddComponentMenu("User Interfaces/GUI Object")]
public class GuiObject : MonoBehaviour
{
	public delegate void ObjCallback();	
	public event ObjCallback HoverStartEvent;
	public event ObjCallback HoverEndEvent;
	public event ObjCallback PressedEvent;
	public event ObjCallback ReleasedEvent;
	
	public event ObjCallback MovedEvent;
	
	public string toolTip;
	
	public enum TooltipLocation
	{
		Above,
		OnMouse,
		Center
	};
	
	public TooltipLocation location = TooltipLocation.Above;
	
	public GameObject customToolTip;	
	
	private bool didRepeat = false;
	public float repeatRate = 0.0f;
	
	public bool acceptControllerInput = false;
	
	/// <summary>
	/// Steps dist units from this object toward GuiManager's position, or along Vector3.back when
	/// there is no manager. With a manager, a dist near zero becomes -UIDepth, which steps away
	/// from it. Example: object at the origin, manager at (0,0,-10) and dist 2 gives (0,0,-2).
	/// </summary>
	public Vector3 InFrontOfPos ( float dist )
	{
		Vector3 objectToCheck = gameObject.transform.position;
		
        Vector3 direction = Vector3.back;
        if ( GuiManager.Instance != null )
        {
            direction = GuiManager.Instance.gameObject.transform.position - objectToCheck;
            direction.Normalize();
            if ( Mathf.Approximately( dist, 0 ))
            {
                dist = -GuiManager.Instance.UIDepth;
            }
        }
        direction*=dist;
        return objectToCheck + direction;
	}
	
	
	
	public float RepeatRate
	{
		get {return repeatRate;}	
	}
	
	public bool Repeatable
	{
		// Any repeat rate that is not approximately zero turns repeating on.
		get { return !Mathf.Approximately(repeatRate, 0.0f);}	
	}
	
	public virtual bool CanAcceptControllerInput
	{
		get {return acceptControllerInput;}	
	}
	
	public bool DidRepeat
	{
		get { return didRepeat;}
		set { didRepeat = value; }
	}
	private DialogController parentDialog = null;
	private bool parentSearch = false;
	public DialogController ParentDialog
	{
		get 
        { 
            // The flag caches even a null lookup result, so the hierarchy search runs at most once
            // unless the setter replaces the value.
            if ( parentSearch )
                return parentDialog;
            
            parentDialog = DialogController.GetParentDialog( gameObject );
            parentSearch = true;
            return parentDialog; 
        }
 		set
        {
            parentDialog = value;
            parentSearch = true;
        }
	}
	
	private bool activeClosed = false;
	public bool IsActiveClosed
	{
		get { return activeClosed; }
		set { activeClosed = value; }
	}
	
	public Vector3 InFrontOfLocal ( GameObject parent, float dist )
	{
		Vector3 delta = gameObject.transform.position - parent.transform.position;
		
        return InFrontOfPos( dist ) + delta;
	}
	
	public virtual void Recast( ref RaycastHit hit )
	{
	}	
	
	public virtual void OnInputEnter( ref RaycastHit hit )
	{
		// The null check stops an event with no subscribers from throwing when invoked.
		if( HoverStartEvent != null)
			HoverStartEvent();
	}

	public virtual void OnInputMove( ref RaycastHit hit, bool pressed )
	{
		if( MovedEvent != null)
			MovedEvent();
	}

	public virtual void OnInputLeave()
	{
		if( HoverEndEvent != null)
			HoverEndEvent();
	}
	
	public virtual void OnInputPress()
	{
		if( PressedEvent != null)
			PressedEvent();	
	}
	
	public virtual void OnInputRelease( bool releasedOverObject )
	{
		if( ReleasedEvent!= null )
			ReleasedEvent();	
	}
	
	public virtual bool OnControllerAxis( Vector2 axis )
	{
		// The base class handles no controller input and reports false.
		return false;
	}
	
	public virtual bool OnControllerButton ( KeyCode button )
	{
		return false;
	}
	
	
	public virtual void KeyPressed( KeyCode key, bool shift ) {}	
	public virtual void KeyReleased( KeyCode key, bool shift ) {}	
	public virtual void KeyTyped( char c ) {}			
	public virtual void Abort() {}		
}
