/*
 * A clickable GUI button driven by GuiObject input callbacks. Enter, leave, press and release
 * update the hover and pressed flags and then call MaterialChange to pick the renderer's material.
 * A release over the button, or its bound key while active and visible, calls DoButtonAction, an
 * empty virtual for subclasses to fill. When inactive, all four input handlers return at once.
 * Start registers the object with GuiManager and records the position that SetVisibility restores.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Push Button")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PushButton : GuiObject
{
    /// <summary>
    /// Captured in Start; showing the button before Start would move it to the zero vector.
    /// </summary>
    private Vector3 ButtonPos;
    public bool Active = true;
	
	public Material NormalMaterial;
	public Material HoverMaterial;
	public Material PressMaterial;
	public Material InactiveMaterial;
    public GameObject selectedHighlightObject;

    public bool IsButtonPressed()
    {
        return pressed;
    }
	
    private bool pressed = false;
    private bool visible = true;
	
	private bool hovering = false;
    private KeyCode respondToKey;
	
    public KeyCode RespondToKeyPress
    {
        get { return respondToKey; }
        set { respondToKey = value; }
    }
	
    public void SetVisibility(bool fState)
    {
        visible = fState;        
        if (visible)
        {
            transform.position = ButtonPos;            
        }
        else
        {
            // Hiding moves the button to (0, 1000, 0) instead of disabling it, so its scripts keep
            // running.
            transform.position = Vector3.up * 1000.0f;            
        }
    }
	
	public enum RenderState
	{
		None,
		Inactive,
		InactiveMaterial,
		Normal,
		Hover,
		Pressed,
		NormalClicked,
		HoverClicked,
		PressedClicked		
	};
	
	public bool IsHovering
	{ get {return hovering;}}
		
    public bool IsActive
    {
		get {return Active;}
		set 
        { 
            // Skipping unchanged values avoids redundant material work; assigning the public
            // Active field directly bypasses MaterialChange entirely.
            if ( Active == value )
                return;
            
            Active = value;
            MaterialChange();
        }
    }
	
	public virtual void MaterialChange()
	{
		if ( GetComponent<Renderer>() == null )
            return;
            
        if ( !Active )
		{
			// Without an inactive material, the button simply stops rendering.
			if( InactiveMaterial != null )
				GetComponent<Renderer>().sharedMaterial = InactiveMaterial;
			else
				GetComponent<Renderer>().enabled = false;
		}
        else
        {
		    GetComponent<Renderer>().enabled = true;
        }

		if( Active )
		{
			// Materials are applied in order, so pressed beats hover and hover beats normal
			// whenever their materials are set.
			if( NormalMaterial )
				GetComponent<Renderer>().sharedMaterial = NormalMaterial;
			if( hovering && HoverMaterial )
				GetComponent<Renderer>().sharedMaterial = HoverMaterial;
			if( pressed && PressMaterial )
				GetComponent<Renderer>().sharedMaterial = PressMaterial;
		}
	}
	
	
	public virtual void DoUpdateButtonState()
	{
	}

	public virtual void DoButtonAction()
	{
	}
	
	public virtual void OnHoverStart()
	{
		hovering = true;
	}
	
	public virtual void OnHoverEnd()
	{
		hovering = false;
	}
	
	public override void OnInputEnter( ref RaycastHit hit )
	{
		if( !Active )
			return;

		OnHoverStart();
		MaterialChange();
		
		
		base.OnInputEnter( ref hit );
	}
	
	public override void OnInputLeave()
	{
		if( !Active )
			return;

		// Leaving clears pressed, so a press dragged off the button no longer shows the pressed
		// material.
		pressed = false;
		OnHoverEnd();
		
		MaterialChange();
		base.OnInputLeave();
	}
	
	public override void OnInputPress()
	{
		if( !Active )
			return;
		pressed = true;
		
		MaterialChange();		
		base.OnInputPress();
	}
	
	public override void OnInputRelease( bool releasedOverObject )
	{
		if( !Active )
			return;
		if( releasedOverObject )
		{		
			DoButtonAction();
		}
		pressed = false;
		
		MaterialChange();
		base.OnInputRelease( releasedOverObject );
	}
	
	
	public virtual void InitializeButtonState()
	{
	}	
		
		
	public void Start()
	{
        if ( GuiManager.Instance != null )
        {
            GuiManager.Instance.SetupGuiGameObject(gameObject);
        }
        else
        {
            Utils.LogError( "PushButton expected to find a Gui Manager attached to the camera" );
        }
		ButtonPos = transform.position;
		InitializeButtonState();
	}
	
	public void Update()
	{
		DoUpdateButtonState();

        if (respondToKey == KeyCode.None) { return; }
        // The key is checked every frame, so holding the key fires the action as often as
        // GuiManager.IsKeyPressed reports it.
        if (Active && visible && GuiManager.IsKeyPressed(respondToKey))
        {
            DoButtonAction();
        }
	}
}
