using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("User Interfaces/Scroll Area")]

public class ScrollArea : GuiObject {
	public bool horizontal = false;

	public float t = 0;
	public float snapdistance = 0;

	public RaycastHit lastHit = new RaycastHit();
	bool lastPressed = false;

	public bool virtualWindow = false;
	public Camera virtualWindowCamera;
	public GameObject virtualWinCamPrefab;
	public bool eatInput = false;
	GuiObject overObject = null;

	public float scrollRate = 0.1f;
	public float scrollThreshold = 0.01f;
	public float scrollVelocityDamper = 0.04f;
	bool scrollEnabled = true;
	bool scrollableContent = true; 	// this is whether area is large enough that you can actually scroll or not

	float startT = 0;
	float targetT = 0;

	bool lastLandscape;
	GameObject virtualWindowHolder;
	RenderTargetCamera rtCamera;
	bool sameObject;
	public RenderTargetManager.RenderTargetType renderTargetType;
	public ScrollActor cameraActor;

	public bool calculateRateAtStart = false;

	public bool useMomentum = false;
	public int momentumFramesToPoll =  5;
	bool momentumStarted = false;
	Vector3 currentMomentum = Vector3.zero;
	Queue<Vector3> momentumBuffer = new Queue<Vector3>();
	
	/// <summary>
	/// The key (under ProfileManager) which the Scroll value will be stored under
	/// </summary>
	public string profileValue;

	public AutoAlign align;
	public float movementTrack;
	public GameObject[] scrollSupportObjects;

	int screenWidth;
	int screenHeight;
	
	//this is our way of recasting until we can get over the dd2 hit limit
	public override void Recast (ref RaycastHit hit)
	{
		MeshCollider	mc = GetComponent(typeof(MeshCollider)) as MeshCollider;
		
		Utils.Assert(mc != null, "Scroll Area recasting assumes that there is a mesh collider attached, but there is no mesh collider on " + name + ".");  
		
		//MouseScrollWheel is weird on mac.
		targetT -= Input.GetAxis("Mouse ScrollWheel") * scrollRate*10.0f;
		

        

		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			targetT += scrollRate;
		}

		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			targetT -= scrollRate;
		}

		if(Input.GetKeyDown(KeyCode.PageDown))
		{
			targetT += scrollRate*10;
		}

		if(Input.GetKeyDown(KeyCode.PageUp))
		{
			targetT -= scrollRate*10;
		}

		targetT = Mathf.Clamp01(targetT);

		// Keyboard and wheel scrolling above still apply to areas without a virtual window. Such
		// areas return before base.Recast.
		if (virtualWindow == false )
			return;

		if ( Mathf.Approximately(targetT, t) == false )
		{
			ForceRefresh();
		}

		// While a drag is being eaten, hover tracking and base.Recast are skipped.
		if ( eatInput == true )
			return;

		// recast for input
		int	width 	= Screen.width;
		int	height	= Screen.height;
		
		// ScreenPointToRay works in the camera's own pixel space, so the render texture size is
		// used instead of the screen when a texture is set.
		if (virtualWindowCamera.targetTexture)
		{
			width	= virtualWindowCamera.targetTexture.width;
			height	= virtualWindowCamera.targetTexture.height;
		}
		
		// Maps the hit's UV through the material tiling and offset into pixels of the virtual
		// camera's target. For example, u 0.5 with scale 1, offset 0 and a 512-wide texture gives
		// x 256.
		float mx = (hit.textureCoord.x * GetComponent<Renderer>().sharedMaterial.mainTextureScale.x + GetComponent<Renderer>().sharedMaterial.mainTextureOffset.x) * width;
		float my = (hit.textureCoord.y * GetComponent<Renderer>().sharedMaterial.mainTextureScale.y + GetComponent<Renderer>().sharedMaterial.mainTextureOffset.y) * height;
	
		Vector3 		vec			= new Vector3(mx, my, virtualWindowCamera.transform.position.z);		
		Ray 			ray 		= virtualWindowCamera.ScreenPointToRay(vec);
		RaycastHit[] 	hitArray	= Physics.RaycastAll(ray);
		GuiObject 		hitObject	= null;
		
		foreach (RaycastHit h in hitArray) 
	    {
			// make sure this layer is valid for the camera
	        int layerMask = 1 << h.collider.gameObject.layer;
			
			// A hit counts only if its layer is among those the virtual camera renders. The first
			// GuiObject found in array order wins.
			if ((layerMask & virtualWindowCamera.cullingMask) != layerMask)
				continue;
						
			hitObject = h.collider.gameObject.GetComponent(typeof(GuiObject)) as GuiObject;
			
			if (hitObject == null)
				continue;
			
			break;
	    }	
		
		// Enter and leave are sent only when the hovered object changes. A change also clears
		// sameObject, so a press that began on another item cannot count as a release over this
		// one.
		if ( hitObject != overObject )
		{
			if (  overObject && eatInput == false )
			{
				overObject.OnInputLeave();
			}
			if ( hitObject != null && eatInput == false )
			{
				hitObject.OnInputEnter(ref hit);
			}
			
			sameObject = false;
			overObject = hitObject;
		}
		
		base.Recast (ref hit);
	}
	
	/// <summary>
	/// T is the position of the scroll area. 
	/// </summary>
	public float T {
		get { return t;	}
		set { 
			// this can get called especially at the start of the game 
			// with nan values even when a reasonable t value is set. 
			if ( float.IsNaN(value) )
			{
				value = 0;
			}
			
			// NaN becomes 0 and the value is clamped to [0, 1]. targetT follows so Update does not
			// pull T back, and the value is saved under profileValue when one is set.
			t = Mathf.Clamp01(value);
			
			// T shouldn't be setting T
			targetT = t;
			
			IsVirtualWindowDirty = true; 
			
			if ( string.IsNullOrEmpty(profileValue) == false && PlayerProfile.Instance != null )
				PlayerProfile.Instance.SetProfilefloat(profileValue, t, false);
		
		}
	}
	
	// this is there for future expansion
	// where text can be done in the virtual space 
	// and it's not possible to scroll however if eatInput is 
	// enabled then we want to scroll again
	public bool IsScrollEnabled
	{
		get { return scrollEnabled; }
		set { scrollEnabled = value; }
	}
	
	/// <summary>
	///  this indicates whether the scroll area can actually scroll (move over area)
	/// </summary>
	public bool IsScrollable
	{
		get { return scrollableContent && IsScrollEnabled; }
	}

	public ScrollActor CameraActor
	{
		get { return cameraActor; }
	}
	
	public bool IsVirtualWindowDirty
	{
		get { return rtCamera != null? rtCamera.IsDirty :  false; }
		set { 
			if ( rtCamera != null ) 
				rtCamera.IsDirty = value;  
		}		
	}
	
	public void ForceRefresh()
	{
		Utils.Log("Scroll Area Refresh");
		IsVirtualWindowDirty = true;
	}
	
	void OnEnable()
	{
		// A delayed refresh follows the immediate one below, as both are needed on enable.
		Invoke ("ForceRefresh", 0.1f);
		
		if ( rtCamera != null )
		{
			rtCamera.gameObject.SetActive(true);
			rtCamera.IsDirty = true;
		}
	}
	
	void OnDisable()
	{
		if ( rtCamera != null )
		{
			rtCamera.gameObject.SetActive(false);
		}
	}
	
	public void CalculateScrollRate()
	{
		if (CameraActor != null)
		{
			if (horizontal == false)
			{
				float 	viewSize 		= CameraActor.GetComponent<Camera>().orthographicSize*2f;
				float 	boundsSize 		= GetComponent<Renderer>().bounds.size.y;
				// For example, orthographicSize 5 gives viewSize 10. A travel of 30 is 3 views, so
				// rate is 1/3. With boundsSize 2, scrollRate = (1/3)/2*3 = 0.5, then clamped to
				// [0.01, 1].
				float 	travelInViews	= Mathf.Abs((CameraActor.startPos.y - CameraActor.endPos.y))/viewSize;
				float	rate 			= 1.0f/travelInViews;
				
				if (boundsSize > 0)
				{
					scrollRate = (rate/boundsSize)*3f;
				}
				
				//this prevents scrolling of exceptianlly small content
				scrollRate = Mathf.Clamp(scrollRate,0.01f,1);
			}
			else
			{
				float 	viewSize 		= CameraActor.GetComponent<Camera>().orthographicSize*2f*CameraActor.GetComponent<Camera>().aspect;
				float 	boundsSize 		= GetComponent<Renderer>().bounds.size.x;
				float 	travelInViews	= Mathf.Abs((CameraActor.startPos.x - CameraActor.endPos.x))/viewSize;
				float	rate 			= 1.0f/travelInViews;
				// The horizontal rate is negated and is not clamped.
				scrollRate = (-rate/boundsSize)*3f;
			}
		}
	}
	
	
	/// <summary>
	/// Calculates the scroll range using the align client object to recalculate where items are placed 
	/// and then recalculate the size and range of the scrolling camera
	/// </summary>
	/// <param name='align'>
	/// Align.
	/// </param>
	public void CalculateScrollRange(AutoAlign align)
	{
		Vector3 	start 	= cameraActor.startPos;
		Vector3 	end 	= cameraActor.endPos;
		float		saveX	= align.transform.position.x;
		
		start.x = saveX;
		end.x	= saveX;
		
		//	Reset the scroll camera positions to center to the aligner's bounds
		start.z	= -50;
		end.z	= -50;

		// Places the camera center half a view inside the layout's top and bottom edges. With
		// center 0, extents 20 and orthographicSize 5, start is 15 and end is -15.
		start.y = align.LayoutBounds.center.y + (align.LayoutBounds.extents.y - CameraActor.GetComponent<Camera>().orthographicSize);
		end.y	= align.LayoutBounds.center.y - (align.LayoutBounds.extents.y - CameraActor.GetComponent<Camera>().orthographicSize);
		cameraActor.startPos = start;
		
		// Only content taller than one view gets a travel range. Otherwise endPos equals startPos,
		// so any T shows the same spot.
		if ( align.LayoutBounds.size.y > CameraActor.GetComponent<Camera>().orthographicSize*2f )
		{
			// Setting T resets the position to the top, and through the setter also persists it.
			T = 0f;
			cameraActor.endPos = end;
			scrollableContent = true;
		}
		else
		{
			cameraActor.endPos = start;
			scrollableContent = false;
		}
		
		//dynamically set the support elements to have scrolling supported.
		if(scrollSupportObjects != null)
		{
			for(int i=0; i<scrollSupportObjects.Length; i++)
			{
				scrollSupportObjects[i].SetActive(scrollableContent);
			}	
		}
		
		
		CameraActor.transform.position = start;
		CalculateScrollRate();
		ForceRefresh();
	}
	

	public override void OnInputMove (ref RaycastHit hit, bool pressed)
	{
		if (  overObject && eatInput == false )
		{
			overObject.OnInputMove(ref hit, pressed);
		}
		
		if (IsScrollEnabled == false)
			return;
		
		if (pressed == true)
		{
			if (lastPressed == true)
			{
				Vector3	start	= lastHit.point;
				Vector3 end		= hit.point;
				
				
				// just get the direction based on touch locations
				bool	sDir	= false;
				if (horizontal)
				{
					start.y	= 0;	end.y	= 0;
					sDir 	= (start.x > end.x) ? true : false;
				}
				else
				{
					start.x	= 0;	end.x 	= 0;
					sDir	= (start.y > end.y) ? true : false;
				}
				start.z	= 0;	end.z	= 0;
				
				//getting the size of the screens length 
				start -= end;

				// After the subtraction, start holds the drag delta (last point minus current). In
				// horizontal mode its y was zeroed, so this is 0.
				movementTrack = start.y;
				
				// queue up the drag scrolling for momentum scrolling later
				if ( useMomentum == true )
				{
					// Keeps only the most recent momentumFramesToPoll drag deltas.
					momentumBuffer.Enqueue(start);
					if ( momentumBuffer.Count > momentumFramesToPoll )
						momentumBuffer.Dequeue();
				}
				

				
				// The delta's magnitude is never negative, so direction comes only from sDir. A
				// drag toward smaller coordinates lowers T.
				if ( sDir )
				{
					T -= start.magnitude * scrollRate;
				}else{
					T += start.magnitude * scrollRate;
				}
				
				T = Mathf.Min(1, Mathf.Max(0, T));

				// if we actually did something, then lets eat the input now..
				if ( Mathf.Abs(startT - T) > scrollThreshold )
				{
					// now lets leave the current object we're on.
					if ( overObject && eatInput == false )
					{
						overObject.OnInputLeave();
					}
					
					eatInput = true;
				}

				ForceRefresh();
			}
			
			lastHit = hit;
		}

		lastPressed = pressed;
	}


	public override void OnInputRelease (bool releasedOverObject)
	{
		// always lose focus when time runs out in case focus is broken.
		GuiManager.Instance.SetFocus(null);

		// set texture dirty at release
		// in case the window hasn't refreshed
		// after the scrolling
		ForceRefresh();

		// if we're eating input, meaning scrolling has occurred
		// then we shouldn't actually be releasing on the object
		// we should just be sending input leave ..
		if ( eatInput == false && overObject != null )
		{
			// eatInput is always false here, so this passes releasedOverObject && sameObject.
			overObject.OnInputRelease ( releasedOverObject && !eatInput && sameObject );
		}			

		// determine the momentum based on the drag movement
		if ( useMomentum )
		{
			currentMomentum = Vector3.zero;
			int queueSize = momentumBuffer.Count;
			if ( queueSize > 0 )
			{
				// Averages and empties the buffer. For example, deltas of 0.2 and 0.4 give a
				// momentum of 0.3.
				for ( int i=0; i < queueSize; i++ )
				{
					currentMomentum += momentumBuffer.Dequeue();
				}
				currentMomentum /= queueSize;
				momentumStarted = true;
			}
		}

		lastPressed = false;
		eatInput = false;

		base.OnInputRelease (releasedOverObject);
	}
	
	//	press input
	public override void OnInputPress ()
	{		
		startT = T;
		ForceRefresh();

		GuiManager.Instance.SetFocus(gameObject);

		// start the momentum queue
		if ( useMomentum )
		{
			// A fresh queue per press keeps a previous drag's deltas out of this fling.
			momentumBuffer = new Queue<Vector3>();
			currentMomentum = Vector3.zero;
			momentumStarted = false;
		}

		if (overObject)
		{
			// if we're not eating input, let the event pass through to the item it's over
			if ( eatInput == false )
			{
				overObject.OnInputPress ();
				// Marks that the press reached the hovered item, which the release later requires.
				sameObject = true;
			}
			
		}
		else	// this is a regular scroll area for some reason, so pass up the input press
		{
			base.OnInputPress ();	
		}
	}

	public override void OnInputLeave ()
	{
		// updating to get the movie poppup working
		ForceRefresh();

		if ( overObject != null && overObject != this )
		{	
			if ( eatInput == false )
			{
				overObject.OnInputLeave();
			}
			
			sameObject = false;
		}
		else
		{
			base.OnInputLeave();
		}
	}

	public override void OnInputEnter (ref RaycastHit hit)
	{
		// updating to get the movie popup working
		ForceRefresh();

		if ( overObject != null && overObject != this )
		{
			if ( eatInput == false )
			{
				overObject.OnInputEnter( ref hit );
			}
		}
		else
		{
			base.OnInputEnter( ref hit );
		}
	}
	
	// gets the game object holding all the virtual window gameobjects
	// you just parent to this object to get it to scroll, and all 
	// children will be scrolled (and clipped) by it. 
	public GameObject VirtualWindowItemHolder
	{
		get { return virtualWindowHolder; }
	}

	void AutoRecalcAligner( AutoAlign align )
	{
		CalculateScrollRange(align);
		// Recalculates once, then unsubscribes. Later alignments of this object do not change the
		// range.
		align.alignCompleteCallback -= AutoRecalcAligner;
	}
	
	void AutoRefreshChildren( AutoAlign align )
	{
		ForceRefresh();
	}

	// after an item is created, it is added to the scroll zone as a 
	// child 
	public void VirtualizeGameObject(GameObject obj)
	{
		obj.transform.parent = VirtualWindowItemHolder.transform;	
		
		AutoAlign	al = obj.GetComponent(typeof(AutoAlign)) as AutoAlign;
		if ( al != null )
		{
			al.alignCompleteCallback += AutoRecalcAligner;
		}
		
		// GetComponentsInChildren includes obj itself, so a root aligner gets both callbacks.
		AutoAlign[] complexAligners = obj.GetComponentsInChildren<AutoAlign>();
		if ( complexAligners != null )
		{
			foreach ( AutoAlign	child in complexAligners )
			{
				child.alignCompleteCallback += AutoRefreshChildren;
			}
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (virtualWindow == false)
			return;

		// just needs to check that this is valid
		if (virtualWindowCamera.GetComponent<Camera>().targetTexture == null)
		{
			virtualWindowCamera.GetComponent<Camera>().targetTexture = RenderTargetManager.Instance.CreateRenderTarget(renderTargetType);
		}
		
		GetComponent<Renderer>().sharedMaterial.mainTexture = virtualWindowCamera.gameObject.GetComponent<Camera>().targetTexture;
		IsVirtualWindowDirty = true;
	}
	
	void OnApplicationResume()
	{
		if (virtualWindow == false)
			return;

		// just needs to check that this is valid
		if (virtualWindowCamera.GetComponent<Camera>().targetTexture == null)
		{
			virtualWindowCamera.GetComponent<Camera>().targetTexture = RenderTargetManager.Instance.CreateRenderTarget(renderTargetType);
		}
		
		GetComponent<Renderer>().sharedMaterial.mainTexture = virtualWindowCamera.gameObject.GetComponent<Camera>().targetTexture;
		IsVirtualWindowDirty = true;
	}

	/// <summary>
	/// Callback for when the user opens a dialog
	/// </summary>
	void NotifyOpenDialog()
	{
		IsVirtualWindowDirty = true;
		if ( align != null )
		{
			align.AlignItems();	
			CalculateScrollRange(align);
		}
	}
	
	/// <summary>
	/// Callback for when the user switches tabs
	/// </summary>
	void NotifySwitchTabs( int tab )
	{
		NotifyOpenDialog();
	}

	//	get the render target texture and (re)create it if it not exist
	public virtual void CreateRenderTarget(Camera camera)
	{
		Utils.Assert(camera != null,"There is no camera attached to the scroll area");
		if (camera.targetTexture == null)
		{
			camera.targetTexture = RenderTargetManager.Instance.CreateRenderTarget(renderTargetType);
		}
	}

	//creates the camera
	public virtual void CreateCamera()
	{
		if (virtualWindowCamera)
		{
			// Removes any earlier camera so repeated calls leave only one.
			DestroyObject(virtualWindowCamera.gameObject);
		}
		
		GameObject camObj;
		
		// use their camera if supplied
		if (virtualWinCamPrefab)
		{
			camObj = Instantiate(virtualWinCamPrefab, transform.position, transform.rotation) as GameObject;
		}
		else	// otherwise just create a blank one
		{
			camObj = new GameObject("Virtual Window Camera for "+gameObject.name);
			Camera cam = camObj.AddComponent<Camera>();
			            
	        cam.aspect 				= 1.0f;
	        cam.orthographic 		= true;
	        cam.orthographicSize 	= 16.7f;
			// Clears to zero alpha.
			cam.backgroundColor		= new Color(1, 1, 1, 0);
        	cam.clearFlags 			= CameraClearFlags.SolidColor;
			// Only layer 10 is drawn, and only it passes the hit filter in Recast.
			cam.cullingMask			= 1<<10;
			
			
			camObj.AddComponent<ScrollActor>();
		}
			
		virtualWindowCamera = camObj.GetComponent<Camera>();
		
		CreateRenderTarget(camObj.GetComponent<Camera>());
		
		rtCamera = camObj.GetComponent<RenderTargetCamera>();
		if ( rtCamera == null )
			rtCamera = camObj.AddComponent<RenderTargetCamera>();

		GetComponent<Renderer>().sharedMaterial.mainTexture = camObj.GetComponent<Camera>().targetTexture;

		cameraActor = camObj.GetComponent(typeof(ScrollActor)) as ScrollActor;
		
		if ( cameraActor )
		{
			cameraActor.scrollArea = this;
		}
		
		camObj.transform.parent = virtualWindowHolder.transform.parent;

		lastLandscape = Utils.IsLandscape;
		
		ForceRefresh();
	}
	
	void OnDestroy()
	{
		DialogController parentDialog = DialogController.GetParentDialog(gameObject);
		if ( parentDialog != null )
			parentDialog.DialogOpenEvent -= NotifyOpenDialog;

		// Undoes the subscriptions made in Start.
		if ( TabManager.GetTabManager(gameObject) != null )
			TabManager.GetTabManager(gameObject).switchTabEvent -= NotifySwitchTabs;

		if ( virtualWindowCamera )
		{
			DestroyObject(virtualWindowCamera.gameObject);
		}
		
		if ( virtualWindowHolder )
		{
			DestroyObject(virtualWindowHolder);
		}
	}
	
	void Awake()
	{
		if (virtualWindow)
		{
			// The holder must exist before CreateCamera, which parents the camera to the holder's
			// parent.
			virtualWindowHolder = new GameObject("Virtual Window Holder");
			CreateCamera();
		}
		
		if (GetComponent(typeof(MeshCollider)) == null)
		{
			Utils.LogError("A mesh collider on the ScrollArea could not be found.");
		}

		screenWidth	= Screen.width;
		screenHeight = Screen.height;
	}
	
	void Start()
	{	
		if(GuiManager.Instance != null)
		{
			GuiManager.Instance.SetupGuiGameObject(gameObject);
		}
		
	    //  Calcuate once for convenience for scrolling 
	    if ( calculateRateAtStart == true )
	        CalculateScrollRate();
        
        
        DialogController parentDialog = DialogController.GetParentDialog(gameObject);
        if ( parentDialog != null )
        {
        	parentDialog.DialogOpenEvent += NotifyOpenDialog;
    	}

		if(TabManager.GetTabManager(gameObject) != null)
		{
			TabManager.GetTabManager(gameObject).switchTabEvent += NotifySwitchTabs;
        }
        
        // The current T is the default if the key is absent. Assigning through T writes the value
        // back.
        if ( string.IsNullOrEmpty(profileValue) == false && PlayerProfile.Instance != null )
            T = PlayerProfile.Instance.GetProfilefloat(profileValue, T, false);
	}
	
	
	//handling generic controller input for scrollArea
	void Update()
	{
		// A screen size change forces the render target to redraw.
		if(Screen.width != screenWidth || Screen.height != screenHeight)
		{
			screenWidth		= Screen.width;
			screenHeight	= Screen.height;
			ForceRefresh();	
		}
		// targetT carries wheel and key input from Recast into T once per frame.
		if ( Mathf.Approximately(T, targetT) == false )
		{
				T = targetT;
				ForceRefresh();
		}
		
		
		if(CanAcceptControllerInput && ControllerManager.Instance != null && GuiManager.Instance.InputStyle == GuiManager.GUIInputStyle.Controller)
		{
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Down))
			{
				T+=0.1f*scrollRate;
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Up))
			{
				T-=0.1f*scrollRate;
			}	

			//handling left and right
			if(ControllerManager.Instance.Controller.yRotation > 0.1f || ControllerManager.Instance.Controller.yRotation < -0.1f)		
			{
				T += ControllerManager.Instance.Controller.yRotation * scrollRate;
			}
			
		
			
		}
		else if ( useMomentum == true && momentumStarted == true && (currentMomentum != Vector3.zero) )
		{
			const float MinimumMomentumThreshold = 0.015f;
			
			if (currentMomentum.magnitude > MinimumMomentumThreshold)
			{
				// Momentum shrinks by the damper each frame. At 0.04, a momentum of 0.1 falls
				// below 0.015 after about 47 frames.
				currentMomentum -= (currentMomentum * scrollVelocityDamper);

				bool sDir = false;
				if ( horizontal == true )
				{
					// Momentum is built from the same deltas as a drag, so a positive component
					// lowers T exactly as sDir does while dragging.
					if (currentMomentum.x > 0)
						sDir = true;
					else
						sDir = false;
				}
				else
				{
					if ( currentMomentum.y > 0 )
						sDir = true;
					else
						sDir = false;
				}
				
				if ( sDir )
				{						
					T -= currentMomentum.magnitude * scrollRate;
				}else{
					T += currentMomentum.magnitude * scrollRate;
				}
				
				T = Mathf.Min(1, Mathf.Max(0, T));
			}
		}
	    
		// Syncs targetT after controller or momentum changes to T, so the next frame does not undo
		// them.
		targetT = T;
	}
}
