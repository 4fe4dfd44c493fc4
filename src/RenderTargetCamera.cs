/*
 * Renders the camera only on frames where a redraw is pending. OnPreCull enables the camera for a
 * dirty flag, a screen resize or stream mode. OnPostRender clears the pending flags once the
 * target texture exists.
 */
using UnityEngine;

public class RenderTargetCamera : MonoBehaviour
{	
	public float aspectRatio = 1.0f;
	
	public bool streamRender = false;
	public bool IsStreamRender
	{ 
		get { return streamRender; } 
		set { streamRender = value;  } 
	}
	
    public bool isDirty = true;
    private bool dirtyRequest = false;
	
    public bool IsDirty 
    {
        get { return isDirty || dirtyRequest || streamRender;}
        // Any assignment, true or false, re-enables the camera. Assigning true also re-enables
        // this component.
        set 
		{
			isDirty = value;
			if( value )
				enabled = true;
			
			if( GetComponent<Camera>())
			{
				GetComponent<Camera>().enabled = true;
			}
			
			frameCount = 0;		
		}
    }
	
    int screenWidth = 0;
    int screenHeight = 0;
    int frameCount = 0;
    void OnPreCull()
    {		      
		if( Screen.width != screenWidth ||
		    Screen.height != screenHeight )
        {
			screenWidth = Screen.width;
            screenHeight = Screen.height;
			isDirty = true;	            
        }
		
		if( GetComponent<Camera>()!= null)
		{
            GetComponent<Camera>().enabled = IsDirty;
            GetComponent<Camera>().aspect = aspectRatio;
		}
        
        // Records which request is being rendered, so a dirty flag set after this point survives
        // OnPostRender and is drawn on the next frame.
        dirtyRequest = isDirty;
    }
    
    void OnPostRender()
    {
		if( dirtyRequest == isDirty )
        {            			
			// The flags stay set until the texture exists, so the render is tried again.
			if ( !GetComponent<Camera>().targetTexture.IsCreated() )
			{
				Utils.Log( "Target texture not created yet" );
				return;
			}
			
			Utils.Log( "Rendered to render target" );
			
            isDirty = false;                                                
            dirtyRequest = false;
		}
    }

    // Use this for initialization
    void Awake()
    {			
		if( GetComponent<Camera>() != null && GetComponent<CameraAspect>() == null )
		{
            GetComponent<Camera>().aspect = aspectRatio;						
		}
        
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        IsDirty = true;
    }
}
