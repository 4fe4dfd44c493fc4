/*
 * Routes mouse, touch, game-controller and keyboard input to GuiObject components once per frame,
 * from a MonoBehaviour that sits on the GUI camera and publishes itself through the static s_mgr
 * in Awake. Update first handles key capture and shows or hides the controller cursors. It then
 * resolves the object under the pointer through MouseOverObject, which raycasts the two GUI layers
 * and falls back to the auxiliary camera. After filtering that object by modal owner and dialog
 * state, it drives enter, leave, move, press and release calls along with tooltip creation,
 * placement and expiry. The fields lastGuiObject and buttonPressed carry hover and press state
 * from one frame to the next, so a release reaches the object that was pressed. In controller UI
 * mode, stick or arrow input moves controllerFocusObject to the nearest GuiObject in that
 * direction.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The GuiManager class is designed to be attached to the camera used for all Gui objects in the game.
/// The manager takes care of checking for mouse over, selection, and press events
/// with Gui.
/// </summary>
[AddComponentMenu("User Interfaces/GUI Manager")]
public class GuiManager : MonoBehaviour
{
	/// <summary>
	/// Controller enables the console cursor, the game-controller cursor and directional focus
	/// navigation in Update; Natural hides both cursors.
	/// </summary>
	public enum GUIInputStyle
	{
		Natural,
		Controller
	}

	/// <summary>
	/// GameInteraction aims the hit test at screen center when a game-controller cursor exists.
	/// UIInteraction and MouseSimulation aim it at the console cursor, and UIInteraction also lets
	/// controllerFocusObject override the hit.
	/// </summary>
	public enum UIInteractionMode
	{
		UIInteraction,
		GameInteraction,
		MouseSimulation
	}

	/// <summary>
	/// Layer indices are shifted into masks as 1 &lt;&lt; layer, so each must stay in 0..31.
	/// </summary>
	public int guiLayer 		= 8; // What layer is placed on all our gui objects
	public int guiLayerSecond = 31; // 2nd layer used for existance in the game world.
	public float uiDepth 		= -.1f; // How far in from the play plane is added to all ui component's positions

	/// <summary>
	/// GuiObject resolved by the previous Update; comparing it with the current one is what detects
	/// enter and leave.
	/// </summary>
	public GuiObject lastGuiObject;
	/// <summary>
	/// While set, the pointer is clamped inside this object's collider, the ray is cast straight
	/// along +Z from that point, and this object is reported as hit whatever the ray finds.
	/// </summary>
	public GuiObject focusGuiObject;
	public GuiObject textFocusGuiObject;
	public GameObject cursorOverObject; // Used by the editor to display what object is currently under the cursor

	/// <summary>
	/// Becomes true on a frame with a press over the current object; cleared on release, when the
	/// pointer moves to another object, or when InteractionMode changes.
	/// </summary>
	public bool buttonPressed;
	public bool guiEnabled = true;

	/// <summary>
	/// Restarted on real time when the pointer enters an object with a non-empty tooltip; a tooltip
	/// spawns once its elapsed time exceeds toolTipDelay.
	/// </summary>
	private Timers.Elapsed tooltipTimer = new Timers.Elapsed();
	/// <summary>
	/// Nearest GUI hit, passed by ref to OnInputEnter and OnInputMove; it keeps the previous
	/// frame's value when nothing is hit.
	/// </summary>
	private RaycastHit hit = new RaycastHit();

	static public GuiManager s_mgr;

	/// <summary>
	/// When non-null, only hits on this object or its descendants reach GuiObjects, and controller
	/// navigation ignores everything outside it.
	/// </summary>
	public GameObject modalOwner;

	public float toolTipDelay = 1.0f; // How long they need to wait till the tool tip may pop up
	public GameObject tooltipPrefab;
	public GameObject currentToolTip;
	/// <summary>
	/// Set when a tooltip is created so PositionToolTip places it once and then clears the flag.
	/// </summary>
	private bool positionToolTip;

	public Camera auxCamera;		// An optional camera that will receive a hit test request if the primary one fails

	/// <summary>
	/// Real time of the last press, repeat or navigation step; zeroed while the stick is centered
	/// so the next push steps at once.
	/// </summary>
	private float lastRepeat;

	private GameObject controllerFocusObject;
	public GameObject consoleCursor;
	public GameObject projectionCursor;
	public GameObject mobileProjector;

	private GUIInputStyle inputStyle = GUIInputStyle.Natural;
	public  GUIInputStyle InputStyle
	{
		get { return inputStyle; }
		set { inputStyle = value; }
	}
	private Projector projectionCursorProjector;

	/// <summary>
	/// Milliseconds passed to Thread.Sleep, applied only in the editor and only when greater than
	/// 1.
	/// </summary>
	public int debugLatency = 0; // Used in editor builds, adds latency to the update loop to simulate buggy framerates/timeouts
	public delegate void OnGestureCallback(GestureUtils.Gesture g, float scale);
	public OnGestureCallback gestureEvents;

	public delegate void KeyCallback(KeyCode code);
	public KeyCallback keyDownEvents;
	public KeyCallback keyUpEvents;

	Vector3 	touchStart;
	Vector2 	lastTouch1;
	Vector2		lastTouch2;
	/// <summary>
	/// Real time at which the current tooltip was created; Update destroys the tooltip 4 seconds
	/// later.
	/// </summary>
	float		toolTipTime;
	/// <summary>
	/// Text of the last tooltip spawned; cleared whenever nothing is under the pointer.
	/// </summary>
	string		lastToolTip;

	/// <summary>
	/// When non-null and no text focus is set, each key event is sent to every child in this array.
	/// </summary>
	private GuiObject[] modalChildren;

	/// <summary>
	/// One row per key watched by UpdateKeyInput. charMap is true only with the three-argument
	/// constructor, which means KeyTyped is sent only for keys that carry characters. Backspace,
	/// Delete, Enter, Return and Tab get KeyPressed and KeyReleased only.
	/// </summary>
	private struct KeyMap
	{
		public KeyCode code;
		public char upperChar;
		public char lowerChar;
		public bool wasPressed;
		public bool charMap;

		public KeyMap(KeyCode code)
		{
			this.code = code;
			this.upperChar = ' ';
			this.lowerChar = ' ';
			wasPressed = false;
			charMap = false;
		}

		public KeyMap(KeyCode code, char up, char low)
		{
			this.code = code;
			this.upperChar = up;
			this.lowerChar = low;
			wasPressed = false;
			charMap = true;
		}
	}
	private KeyMap[] map;


	/// <summary>
	/// Gets the instance of the Gui Manager.
	/// </summary>
	public static GuiManager Instance
	{
		get
		{
			return s_mgr;
		}
	}

	/// <summary>
	/// Gets the gui layer.
	/// </summary>
	/// <value>The GU ilayer.</value>
	public int GUILayer
	{
		get
		{
			return guiLayer;
		}
	}
	
	/// <summary>
	/// Gets the gui layer.
	/// </summary>
	/// <value>The GU ilayer.</value>
	public int GUISecondaryLayer
	{
		get
		{
			return guiLayerSecond;
		}
	}

	/// <summary>
	/// Gets the UI depth offset.
	/// </summary>
	/// <value>The user interface depth.</value>
	public float UIDepth
	{
		get
		{
			return uiDepth;
		}
	}

	/// <summary>
	/// Fills indices 0 to 47 of a 50-slot array, and the last two slots keep the struct's default
	/// values. Underscore and Minus both produce '_' and '-', and KeypadMinus gives '-' with or
	/// without shift.
	/// </summary>
	private void BuildKeyMap()
	{
		map = new KeyMap[50];
		map[0] = new KeyMap(KeyCode.A, 'A', 'a');
		map[1] = new KeyMap(KeyCode.B, 'B', 'b');
		map[2] = new KeyMap(KeyCode.C, 'C', 'c');
		map[3] = new KeyMap(KeyCode.D, 'D', 'd');
		map[4] = new KeyMap(KeyCode.E, 'E', 'e');
		map[5] = new KeyMap(KeyCode.F, 'F', 'f');
		map[6] = new KeyMap(KeyCode.G, 'G', 'g');
		map[7] = new KeyMap(KeyCode.H, 'H', 'h');
		map[8] = new KeyMap(KeyCode.I, 'I', 'i');
		map[9] = new KeyMap(KeyCode.J, 'J', 'j');
		map[10] = new KeyMap(KeyCode.K, 'K', 'k');
		map[11] = new KeyMap(KeyCode.L, 'L', 'l');
		map[12] = new KeyMap(KeyCode.M, 'M', 'm');
		map[13] = new KeyMap(KeyCode.N, 'N', 'n');
		map[14] = new KeyMap(KeyCode.O, 'O', 'o');
		map[15] = new KeyMap(KeyCode.P, 'P', 'p');
		map[16] = new KeyMap(KeyCode.Q, 'Q', 'q');
		map[17] = new KeyMap(KeyCode.R, 'R', 'r');
		map[18] = new KeyMap(KeyCode.S, 'S', 's');
		map[19] = new KeyMap(KeyCode.T, 'T', 't');
		map[20] = new KeyMap(KeyCode.U, 'U', 'u');
		map[21] = new KeyMap(KeyCode.V, 'V', 'v');
		map[22] = new KeyMap(KeyCode.W, 'W', 'w');
		map[23] = new KeyMap(KeyCode.X, 'X', 'x');
		map[24] = new KeyMap(KeyCode.Y, 'Y', 'y');
		map[25] = new KeyMap(KeyCode.Z, 'Z', 'z');
		map[26] = new KeyMap(KeyCode.Alpha0, ')', '0');
		map[27] = new KeyMap(KeyCode.Alpha1, '!', '1');
		map[28] = new KeyMap(KeyCode.Alpha2, '@', '2');
		map[29] = new KeyMap(KeyCode.Alpha3, '#', '3');
		map[30] = new KeyMap(KeyCode.Alpha4, '$', '4');
		map[31] = new KeyMap(KeyCode.Alpha5, '%', '5');
		map[32] = new KeyMap(KeyCode.Alpha6, '^', '6');
		map[33] = new KeyMap(KeyCode.Alpha7, '&', '7');
		map[34] = new KeyMap(KeyCode.Alpha8, '*', '8');
		map[35] = new KeyMap(KeyCode.Alpha9, '(', '9');
		map[36] = new KeyMap(KeyCode.Period, '>', '.');
		map[37] = new KeyMap(KeyCode.Comma, '<', ',');
		map[38] = new KeyMap(KeyCode.Underscore, '_', '-');
		map[39] = new KeyMap(KeyCode.Minus, '_', '-');
		map[40] = new KeyMap(KeyCode.KeypadMinus, '-', '-');
		map[41] = new KeyMap(KeyCode.Equals, '+', '=');
		map[42] = new KeyMap(KeyCode.Backspace);
		map[43] = new KeyMap(KeyCode.Delete);
		map[44] = new KeyMap(KeyCode.KeypadEnter);
		map[45] = new KeyMap(KeyCode.Return);
		map[46] = new KeyMap(KeyCode.Tab);
		map[47] = new KeyMap(KeyCode.Space, ' ', ' ');
	}

	/// <summary>
	/// Gets or sets the user interaction mode. Use this to control when dialog owners can receive touches.
	/// </summary>
	/// <value>The interaction mode.</value>
	UIInteractionMode mode = UIInteractionMode.GameInteraction;
	/// <summary>
	/// Changing the mode clears the press and the hovered object, so the object under the pointer
	/// is entered afresh next frame. OnInputLeave is not sent to the object that was cleared.
	/// </summary>
	public UIInteractionMode InteractionMode
	{
		get { return mode; }
		set
		{
			mode = value;
			buttonPressed = false;
			disableNextUpdate = true; // Don't use this event to cause res touches. 
			lastGuiObject = null;
		}
	}
		
	public bool HasGameControllerCursor
	{
		get
		{
			return GameControllerCursor != null;
		}
	}

	/// <summary>
	/// Prefers projectionCursor on non-mobile devices when it is set, or whenever mobileProjector
	/// is null; otherwise uses mobileProjector. For example, on mobile with both set the result is
	/// mobileProjector, and with both null it is null, so HasGameControllerCursor is false.
	/// </summary>
	public GameObject GameControllerCursor
	{
		get
		{
			var cursor = mobileProjector;
			if(!Utils.IsMobileDevice && projectionCursor != null 
					|| mobileProjector == null)
			{
				cursor = projectionCursor;
			}
			return cursor;
		}
	}

	/// <summary>
	/// Returns the current position of the mouse in the world.
	/// </summary>
	/// <value>The mouse world position.</value>
	public Vector3 MouseWorldPos
	{
		get
		{
		    return MouseWorldPosFromCamera(this.GetComponent<Camera>());
		}
	}

	/// <summary>
	/// Uses the camera's distance from z = 0 as the screen depth so ScreenToWorldPoint lands on the
	/// play plane, then forces z to 0.
	/// </summary>
	Vector3 MouseWorldPosFromCamera(Camera cam)
	{
		Vector3 v = Utils.InputPosition;
		v.z = Mathf.Abs(cam.transform.position.z);
	    Vector3 wp = cam.ScreenToWorldPoint(v);
		wp.z = 0.0f;
		// clamp it to the current gui focus object
		if(focusGuiObject != null &&
				focusGuiObject.gameObject.GetComponent<Collider>()) {
			Vector3 center = focusGuiObject.gameObject.GetComponent<Collider>().bounds.center;
			Vector3 extents = focusGuiObject.gameObject.GetComponent<Collider>().bounds.extents;
			// Shrinking the extents to 98% keeps the point strictly inside the focus collider.
			// With center x 0 and extents 1, x is clamped to [-0.98, 0.98], so the straight ray
			// cast later still hits that collider.
			extents.x *= .98f;
			extents.y *= .98f;
			wp.x = Mathf.Clamp(wp.x, center.x-extents.x, center.x+extents.x);
			wp.y = Mathf.Clamp(wp.y, center.y-extents.y, center.y+extents.y);
		}
	    return wp;
	}

	/// <summary>
	/// Returns the nearest object on either GUI layer along the pointer ray, or the focus object
	/// when one is set, or null. As side effects it updates hit and cursorOverObject and may move
	/// the projection cursor.
	/// </summary>
	GameObject MouseOverObjectFromCamera(Camera cam)
	{
		Vector3 wp = MouseWorldPosFromCamera(cam);
		wp.z = cam.transform.position.z;
		Vector3 v = Utils.InputPosition;
		if(InputStyle == GUIInputStyle.Controller && HasGameControllerCursor &&
				InteractionMode == UIInteractionMode.GameInteraction)
		{
			// In game mode with a controller cursor, the pointer is the screen center.
			v.x = Screen.width/2f;
			v.y = Screen.height/2f;
		}
		if(InputStyle == GUIInputStyle.Controller && consoleCursor != null) {
			if(InteractionMode == UIInteractionMode.UIInteraction ||
					InteractionMode == UIInteractionMode.MouseSimulation) {
				// Project the cursor out at the same distance as the mouse pointer
				float dist = wp.z;
				// Starts from the console cursor and offsets by half its scale, left and up.
				// Update applies the inverse offset when it parks the cursor, so this point lands
				// back on the focused object.
				wp = consoleCursor.transform.position;
				Vector3 scale = consoleCursor.transform.localScale;
				wp.x -= scale.x / 2;
				wp.y += scale.y / 2;
				wp.z = dist;
		    	v = cam.WorldToScreenPoint(wp);
			}
		}
		
		// Do a ray trace to take care of buttons or other game objects.
		Ray ray = focusGuiObject == null ? cam.ScreenPointToRay(v) : (new Ray(wp, Vector3.forward));
		int layerMask = 1 << this.guiLayer;
		List<RaycastHit> hits = new List<RaycastHit>();
		// Two separate casts gather hits from the primary and secondary GUI layers into one list.
		hits.AddRange(Physics.RaycastAll(ray, float.MaxValue, layerMask));
		hits.AddRange(Physics.RaycastAll(ray, float.MaxValue, 1 << this.guiLayerSecond));
		bool didHit = false;
		float minDist = float.MaxValue;
		// Keeps the closest hit across both layers; only hits on one of the two GUI layers are
		// accepted.
		foreach(RaycastHit h in hits)
		{
			if(h.distance < minDist)
			{
				if(h.collider.gameObject.layer != this.guiLayer &&
						h.collider.gameObject.layer != this.guiLayerSecond)
					continue;
				minDist = h.distance;
				hit = h;
				didHit = true;
			}
		}
		// cursorOverObject keeps its old value when nothing is hit.
		if(didHit)
			cursorOverObject = hit.collider.gameObject;
		if(InputStyle == GUIInputStyle.Controller && HasGameControllerCursor &&
			InteractionMode == UIInteractionMode.GameInteraction &&
				projectionCursor != null) { // Put projection cursor at "floor" hit point
			hits.Clear();
			// Re-casts against every layer except the primary GUI layer to find the floor point.
			// Reusing hits means the Count test below sees these hits whenever this branch runs.
			hits.AddRange(Physics.RaycastAll(ray, float.MaxValue, ~layerMask));
			minDist = float.MaxValue;
			if(hits != null) {
				// Each strictly closer hit moves the cursor, so it ends at the nearest hit, held
				// at a fixed height of 15.
				foreach(RaycastHit h in hits) {
					if(h.distance >= minDist)
						continue;
					minDist = h.distance;
					Vector3 point = h.point;
					point.y = 15.0f;
					if(projectionCursor != null)
						projectionCursor.transform.position = point;
				}
			}
		}

		if(hits.Count > 0 && didHit)
		{
			GameObject go = hit.collider.gameObject;
			GuiObject guiObj = go.GetComponent(typeof(GuiObject)) as GuiObject;
			if(guiObj)
				guiObj.Recast(ref hit); // Used to do multi tap or the other hit test
			if(hit.collider)
			{
				// A set focus object wins over whatever the ray hit.
				if(focusGuiObject)
					return focusGuiObject.gameObject;
				return hit.collider.gameObject;
			}
		}
		if(focusGuiObject)
			return focusGuiObject.gameObject;
		return null;
	}

	public GameObject ControllerFocus
	{
		get
		{
			return controllerFocusObject;
		}

		set
		{
			controllerFocusObject = value;
		}
	}

	/// <summary>
	/// The raycast always runs first, so hit and the cursors update even when the controller focus
	/// object is returned instead. The auxiliary camera is tried only when the main camera found
	/// nothing.
	/// </summary>
	public GameObject MouseOverObject
	{
		get
		{
		    GameObject go = MouseOverObjectFromCamera(this.GetComponent<Camera>());
			if(InputStyle == GUIInputStyle.Controller &&
					controllerFocusObject != null && InteractionMode == UIInteractionMode.UIInteraction)
			{
				return controllerFocusObject;
			}
			if(go != null)
			    return go;
			if(auxCamera != null && go == null)
			{
		    	go = MouseOverObjectFromCamera(auxCamera);
			}
			return go;
		}
	}

	public bool GuiEnabled
	{
		get
		{
			return guiEnabled;
		}

		set
		{
			guiEnabled = value;
		}
	}

	/// <summary>
	/// True only on the frame the key goes down. It is suppressed when a manager exists and the GUI
	/// is disabled; with no manager it reports raw input.
	/// </summary>
	public static bool IsKeyPressed(KeyCode code)
	{
		if(Instance != null && !Instance.GuiEnabled)
			return false;
		return Input.GetKeyDown(code) ;

	}

	/// <summary>
	/// Gets a value indicating whether this instance is modal.
	/// </summary>
	/// <value><c>true</c> if this instance is modal; otherwise, <c>false</c>.</value>
	public bool IsModal
	{
		get
		{
			return modalOwner != null;
		}
	}

	/// <summary>
	/// Only objects still on the default layer 0 are moved to the GUI layer. The depth offset goes
	/// into local z and is applied only to parented objects.
	/// </summary>
	public void SetupGuiGameObject(GameObject obj)
	{
		if(obj.layer == 0)
			obj.layer = GUILayer;
		if(obj.transform.parent != null)
		{
			Vector3 pos = obj.transform.localPosition;
			pos.z = Instance.UIDepth;
			obj.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Sets the modal owner. This is used to indicate a dialog is up and that the owning Gui object
	/// should take all touch events that are not on top of other Gui objects. This is mostly used
	/// for dialogs that have an answer and should cancel when tapped.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetModalOwner(GameObject obj)
	{
	}

	private bool disableNextUpdate;
	
	public GuiObject TextFocus
	{
		set
		{
			textFocusGuiObject = value;
		}
		
		get
		{
			return textFocusGuiObject;
		}
	}
	
	/// <summary>
	/// An object without a GuiObject component also clears the focus, since GetComponent then
	/// yields null.
	/// </summary>
	public void SetFocus(GameObject obj)
	{
		if(obj != null)
		{
			focusGuiObject = obj.GetComponent<GuiObject>();
		}
		else
		{
			focusGuiObject = null;
		}
	}
	
	/// <summary>
	/// Positions the tool tip that is currently displayed.
	/// </summary>
	void PositionToolTip(GuiObject guiObj)
	{
		if(currentToolTip == null)
		{
			positionToolTip = false;
			return;
		}
		if(!positionToolTip)
			return;
		// First trace up to find the widget that this tooltip belongs to.
		Vector3 pos = guiObj.transform.position;
		Renderer baseRenderer = guiObj.GetComponent<Renderer>();
		if(baseRenderer == null)
		{
			Transform parent = guiObj.transform.parent;
			while(parent != null)
			{
				if(parent.GetComponent<Renderer>() != null)
				{
					baseRenderer = parent.GetComponent<Renderer>();
					break;
				}

				parent = parent.parent;
			}
		}
		if(baseRenderer != null)
		{
			Bounds bounds = currentToolTip.GetComponent<Renderer>().bounds;
			Utils.Log("tooltip bounds: " + bounds.size);
			if(guiObj.location == GuiObject.TooltipLocation.Above)
			{
				// The tooltip's center is raised by both half-heights. With a widget half-height
				// of 0.5 and a tooltip half-height of 0.3, it rises 0.8 above the widget's
				// transform.
				pos.y += baseRenderer.bounds.extents.y + bounds.extents.y;
			}
			if(guiObj.location == GuiObject.TooltipLocation.OnMouse)
			{
				pos = MouseWorldPos;
				pos.y += bounds.extents.y;
			}
			
			Vector3 camPos = GetComponent<Camera>().transform.position;
			
			// Do a bit of clamping to keep the bounds of the tooltip above the lower left corner of the screen
			// and visible on the right size of the screen
			if(pos.x - bounds.extents.x < camPos.x - GetComponent<Camera>().orthographicSize*GetComponent<Camera>().aspect) {
				pos.x = camPos.x - GetComponent<Camera>().orthographicSize*GetComponent<Camera>().aspect + bounds.extents.x;
			}

			if(pos.x + bounds.extents.x > camPos.x + GetComponent<Camera>().orthographicSize*GetComponent<Camera>().aspect) {
					pos.x = camPos.x + GetComponent<Camera>().orthographicSize*GetComponent<Camera>().aspect - bounds.extents.x;
			}

			if(pos.y - bounds.extents.y < camPos.y - GetComponent<Camera>().orthographicSize) {
				pos.y = camPos.y - GetComponent<Camera>().orthographicSize + bounds.extents.y;
			}
			if(pos.y + bounds.extents.y > camPos.y + GetComponent<Camera>().orthographicSize)
				pos.y = camPos.y + GetComponent<Camera>().orthographicSize - bounds.extents.y;
		}
		else if(guiObj.location == GuiObject.TooltipLocation.OnMouse) {
			pos = MouseWorldPos;
		}
		
		// Bring the tooltip far enough foreward so it pops way up above everything else
		pos.z = this.GetComponent<Camera>().transform.position.z;
		pos.z += 5.0f;
		currentToolTip.transform.position = pos;
		Utils.Log("Position tooltip at: " + pos);
		positionToolTip = false;
	}

	/// <summary>
	/// Sends the pressed object a cancelled release, then leave and Abort, and forgets it so the
	/// next Update treats whatever is under the pointer as a new entry.
	/// </summary>
	public void AbortGuiTracking()
	{
		if(lastGuiObject != null)
		{
			if(buttonPressed)
				lastGuiObject.OnInputRelease(false);
			
			lastGuiObject.OnInputLeave();
			
			lastGuiObject.Abort();
		}
		lastGuiObject = null;
	}
	
	/// <summary>
	/// Finds the nearest GuiObject to gui in the specified world direction.
	/// </summary>
	/// <returns>The nearest gui object.</returns>
	/// <param name="gui">Gui.</param>
	/// <param name="dir">Dir.</param>
	/// <param name="angle">Angle.</param>
	public GameObject FindNearestGuiObject(GameObject gui, Vector3 dir, float angle = 0.4f)
	{
		GameObject bestCandidate = null;
		float minDist = float.MaxValue;
		Vector3 uiPos = gui.transform.position;
		Vector3 guiOrigin = transform.position;
		dir.Normalize();
		GuiObject[] objs = (GuiObject[])FindObjectsOfType(typeof(GuiObject));
		Utils.Assert(objs != null, "Couldn't find any Gui Objects");
		foreach(GuiObject obj in objs)
		{
			if(!obj.CanAcceptControllerInput)
				continue;

			// Skip anything on a different gui if we are modal
			bool modalCheck = true;
			GameObject p = obj.gameObject;
			// When a modal owner exists, the walk starts at the candidate itself and accepts it
			// only if the owner is that object or one of its ancestors.
			if(modalOwner != null)
			{
				modalCheck = false;
				for( ; p != null; p = p.transform.parent.gameObject)
				{
					if(modalOwner == p)
					{
						modalCheck = true;
						break;
					}
					if(p.transform.parent == null)
						break;
				}
			}
			else
			{
				// Without a modal owner, the walk starts at the parent and rejects the candidate
				// if any ancestor DialogController reports its dialog as not open.
				for( p = obj.transform.parent != null ? obj.transform.parent.gameObject : null; p != null; p = p.transform.parent.gameObject)
				{
					DialogController ctrl = p.GetComponent<DialogController>();
					if(ctrl != null)
					{
						if(!ctrl.IsThisDialogOpen)
						{
							modalCheck = false;
							break;
						}
					}
					if(p.transform.parent == null)
						break;
				}
			}
			if(!modalCheck)
				continue;

			// Skip anything not within 180 degrees up, down, left or right of current selection
			Vector3 candidatePos = obj.transform.position;
			// Candidates outside a box around the manager's transform are skipped: two
			// orthographic sizes each way on x, and size times aspect each way on y.
			if(candidatePos.x < guiOrigin.x - GetComponent<Camera>().orthographicSize * 2.0f ||
				candidatePos.x > guiOrigin.x + GetComponent<Camera>().orthographicSize * 2.0f)
				continue;
			if(candidatePos.y < guiOrigin.y - GetComponent<Camera>().orthographicSize * GetComponent<Camera>().aspect ||
				candidatePos.y > guiOrigin.y + GetComponent<Camera>().orthographicSize * GetComponent<Camera>().aspect)
				continue;
			Vector3 offset = candidatePos - uiPos;
			float dist = offset.sqrMagnitude;
			// A zero distance excludes any object at the same position as the current selection,
			// including the selection itself.
			if(dist > minDist || Mathf.Approximately(dist, 0.0f))
				continue;
			offset.Normalize();
			if(Vector3.Dot(offset, dir) > angle)
			{
				minDist = dist;
				bestCandidate = obj.gameObject;
			}
		}
		return bestCandidate;
	}

	void Awake()
	{
		// Sets the static instance and builds the key table; both are read later by Update and by
		// the static helpers.
		s_mgr = this;
		BuildKeyMap();
	}

	/// <summary>
	/// Only one receiver gets keys, in this order: the text-focus object, then the modal children,
	/// then the keyDownEvents and keyUpEvents delegates. A release is reported on the first frame
	/// after the key-down frame. If A goes down in frame 1, KeyPressed fires then, and KeyReleased
	/// fires in frame 2 even while A is still held.
	/// </summary>
	void UpdateKeyInput()
	{
		if(textFocusGuiObject != null)
		{
			// Capture any typing
			bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			for(int i = 0; i < map.Length; i++)
			{
				if(Input.GetKeyDown(map[i].code))
				{
					textFocusGuiObject.KeyPressed(map[i].code, shift);
					if(map[i].charMap)
						textFocusGuiObject.KeyTyped(shift ? map[i].upperChar : map[i].lowerChar);
					map[i].wasPressed = true;
				}
				else if(map[i].wasPressed)
				{
					map[i].wasPressed = false;
					textFocusGuiObject.KeyReleased(map[i].code, shift);
				}
			}
		}
		else if(modalChildren != null)
		{
			// Capture any typing
			bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			for(int i = 0; i < map.Length; i++)
			{
				if(Input.GetKeyDown(map[i].code))
				{
					foreach(GuiObject child in modalChildren)
					{
						child.KeyPressed(map[i].code, shift);
						if(map[i].charMap)
							child.KeyTyped(shift ? map[i].upperChar : map[i].lowerChar);
					}
					map[i].wasPressed = true;
				}
				else if(map[i].wasPressed)
				{
					map[i].wasPressed = false;
					foreach(GuiObject child in modalChildren)
					{
						child.KeyReleased(map[i].code, shift);
					}
				}
			}
		}
		else if(keyUpEvents != null || keyDownEvents != null)
		{
			for(int i = 0; i < map.Length; i++)
			{
				if(Input.GetKeyDown(map[i].code))
				{
					if(keyDownEvents != null)
						keyDownEvents(map[i].code);
					map[i].wasPressed = true;
				}
				else if(map[i].wasPressed)
				{
					map[i].wasPressed = false;
					if(keyUpEvents != null)
						keyUpEvents(map[i].code);
				}
			}
		}
	}
	
	/// <summary>
	/// Caches the projector and hides the controller cursor until Update decides to show it.
	/// </summary>
	void Start()
	{
		if(projectionCursor != null)
		{
			projectionCursorProjector = projectionCursor.GetComponent<Projector>();
		}

		if(HasGameControllerCursor)
		{
			GameControllerCursor.SetActive(false);
		}
	}
	
	void Update()
	{
		if(!guiEnabled)
			return;
		
		if(Application.isEditor && debugLatency > 1 )
			Thread.Sleep(debugLatency);
		UpdateKeyInput();

		// Deal with game cursor
		if(InputStyle == GUIInputStyle.Controller)
		{
			if(InteractionMode == UIInteractionMode.GameInteraction &&
					HasGameControllerCursor)
			{
				GameControllerCursor.SetActive(true);
				if(GameControllerCursor.GetComponent<Renderer>() != null)
				{
					GameControllerCursor.GetComponent<Renderer>().material.color = Color.red;
				}
				if(projectionCursorProjector != null)
				{
					projectionCursorProjector.material.color = Color.red;
				}
			}
			if(InteractionMode == UIInteractionMode.UIInteraction)
			{
				if(HasGameControllerCursor)
				{
					GameControllerCursor.SetActive(false);
				}
				if(consoleCursor != null)
				{
					consoleCursor.SetActive(true);
				}
			}
		}
		else
		{
			if(HasGameControllerCursor)
			{
				GameControllerCursor.SetActive(false);
			}
			if(consoleCursor != null)
			{
				consoleCursor.SetActive(false);
			}
		}
		
		GameObject go = MouseOverObject;
		// Verify it is allowed
		if(this.modalOwner != null && go != null)
		{
			bool isModal = false;
			GameObject par = go;
			do
			{
				if(modalOwner == par)
				{
					isModal = true;
					break;
				}
				if(par.transform.parent == null)
					break;
				par = par.transform.parent.gameObject;
			}
			while(par != null);
			if(!isModal)
				go = null;
		}
		GuiObject guiObj = null;
		if(go)
		{
			guiObj = go.GetComponent(typeof(GuiObject)) as GuiObject;
		}
		if(focusGuiObject != null) {
			Utils.Assert(focusGuiObject == guiObj, "Focus gui object is not what was resolved in the hit test. ");
		}

		// Hits on a dialog that is animating are dropped. Hits on a dialog that is not open are
		// dropped too, unless the object is marked active while closed.
		if(guiObj && guiObj.ParentDialog != null)
		{ 	// Verify the hit is not for an inactive (animating) dialog
			if(guiObj.ParentDialog.IsAnimating)
				guiObj = null;
			else if(!guiObj.ParentDialog.IsThisDialogOpen && !guiObj.IsActiveClosed)
				guiObj = null;
		}
		
		// wasPressed starts a press and wasDown keeps it alive. Either the mouse or controller
		// button A counts.
		bool wasPressed = Utils.IsMouseButtonDown() || 
				(ControllerManager.Instance != null && ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.A));
		bool wasDown = Utils.IsMousePressed() ||
				(ControllerManager.Instance != null && ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.A));
		
		if(guiObj)
		{
			if(InputStyle == GUIInputStyle.Controller)
			{
				if(HasGameControllerCursor && GameControllerCursor.GetComponent<Renderer>() != null)
				{
					GameControllerCursor.GetComponent<Renderer>().material.color = Color.green;
				}
				if(projectionCursorProjector != null)
				{
					projectionCursorProjector.material.color = Color.green;
				}
			}
			// On a change of object, the old tooltip is destroyed, a pending press on the old
			// object is cancelled, the old object gets leave, and the tooltip timer restarts only
			// when the new object has text.
			if(lastGuiObject != guiObj)
			{
				if(currentToolTip)
				{
					GameObject.DestroyObject(currentToolTip);
					currentToolTip = null;
				}
				if(buttonPressed && lastGuiObject != null)
					lastGuiObject.OnInputRelease(false);
				buttonPressed = false;
				if(lastGuiObject != null)
					lastGuiObject.OnInputLeave();
				if(!string.IsNullOrEmpty(guiObj.toolTip))
				{
					tooltipTimer.StopTimer();
					tooltipTimer.Source = Timers.TimeSource.RealTime;
					tooltipTimer.StartTimer();
				}
				else
				{
					tooltipTimer.Reset(false, Timers.State.None);
				}
				guiObj.OnInputEnter(ref hit);
				lastRepeat = Time.realtimeSinceStartup;
			}
			// Called every frame, but it only acts on the frame after a tooltip is created,
			// because creation happens later in this same pass.
			PositionToolTip(guiObj);
			if(!string.IsNullOrEmpty(lastToolTip) && lastToolTip == guiObj.toolTip)
			{
				tooltipTimer.StartTimer();
			}
			if(!Utils.IsMobileDevice && tooltipTimer.ElapsedTime > toolTipDelay
					&& currentToolTip == null && tooltipPrefab != null)
			{
				if(guiObj.customToolTip != null)
				{
					// Tooltips are spawned far off to the right so they stay out of view until
					// PositionToolTip moves them.
					currentToolTip = (GameObject)GameObject.Instantiate(guiObj.customToolTip, Vector3.right*10000, Quaternion.identity);
				}
				else
				{
					currentToolTip = (GameObject)GameObject.Instantiate(tooltipPrefab, Vector3.right*10000, Quaternion.identity);
				}
				toolTipTime = Time.realtimeSinceStartup;
				Tooltip tooltip = currentToolTip.GetComponent<Tooltip>();
				if(tooltip) 
				{
					tooltip.SetText(guiObj.toolTip, null);
				}
				positionToolTip = true;
				lastToolTip = guiObj.toolTip;
			}

			guiObj.OnInputMove(ref hit, wasDown);
			
			// Holding the button repeats presses. The first repeat waits twice RepeatRate, and
			// later ones wait RepeatRate; with a rate of 0.1 the first comes after 0.2 s and then
			// every 0.1 s.
			if(!wasPressed && wasDown && guiObj.Repeatable)
			{
				float repeatRate = guiObj.DidRepeat ? guiObj.RepeatRate : guiObj.RepeatRate*2;
				if(Time.realtimeSinceStartup - lastRepeat > repeatRate)
				{
					lastRepeat = Time.realtimeSinceStartup;
					guiObj.DidRepeat = true;
					if(!wasPressed)
						guiObj.OnInputPress();
				}
			}
			if(wasPressed && !buttonPressed)
			{
				lastRepeat = Time.realtimeSinceStartup;
				guiObj.OnInputPress();
			}
			// Release fires on the first frame the button is no longer down after a press was
			// recorded. In the editor exceptions propagate; elsewhere they are caught and reported
			// through Utils.Assert.
			if(buttonPressed && !wasDown)
			{
				if(currentToolTip)
				{
					GameObject.DestroyObject(currentToolTip);
					currentToolTip = null;
				}
				if(Utils.IsUnityEditor)
				{
					guiObj.OnInputRelease(true);
					guiObj.DidRepeat = false;
				}
				else
				{
					try
					{
						guiObj.OnInputRelease(true);
						guiObj.DidRepeat = false;
					}
					catch (Exception e)
					{
						Utils.Assert(false, "OnInputRelease threw an exception: " + Utils.GameObjectPath(go) +  
						                  " msg: " + e.Message + " at " + e.StackTrace);
					}
				}
				buttonPressed = false;
			}
			else if(wasPressed)
			{
				buttonPressed = wasPressed;
			}
		}
		else
		{
			// Nothing is under the pointer. The previous object gets a cancelled release if the
			// button is up, then leave, and lastGuiObject becomes null at the end of the frame, so
			// this happens once.
			lastToolTip = null;
			if(lastGuiObject)
			{
				if(buttonPressed && !wasDown)
					lastGuiObject.OnInputRelease(false);
				lastGuiObject.OnInputLeave();
				lastGuiObject.DidRepeat = false;
			}
			if(currentToolTip)
			{
				GameObject.DestroyObject(currentToolTip);
				currentToolTip = null;
			}
			
			// Check the touch manager
			if(gestureEvents != null && Utils.IsRealMobileDevice && Input.touchCount > 0)
			{
				// Touches are read from TouchManager and passed to GestureUtils; each detected
				// gesture is sent to gestureEvents with its scale.
				GestureUtils.Touch[] touches = new GestureUtils.Touch[Input.touchCount];
				TouchManager.Touch[] fingers = TouchManager.Instance.Touches;
				for(int i = 0; i < fingers.Length; i++)
				{
					touches[i] = new GestureUtils.Touch(fingers[i].position, fingers[i].deltaPosition, fingers[i].phase == TouchPhase.Moved);
				}
				GestureUtils.GestureResult[] results;
				if(GestureUtils.GetGesture(touches, out results) && results != null)
				{
					for(int i = 0; i < results.Length; i++)
						gestureEvents(results[i].gesture, results[i].scale);
				}
			}
		}
		
		if(InputStyle == GUIInputStyle.Controller &&
				controllerFocusObject != null && InteractionMode == UIInteractionMode.UIInteraction &&
				ControllerManager.Instance != null)
		{
			// Stick navigation steps at most every 0.25 s. Centering the stick zeroes lastRepeat
			// so the next push moves at once, while arrow keys act on key-up.
			bool didRepeat = (Time.realtimeSinceStartup - lastRepeat > .25f);
			if(ControllerManager.Instance.Controller.xAxis > -.5f && 
					ControllerManager.Instance.Controller.xAxis < .5f &&
					ControllerManager.Instance.Controller.yAxis > -.5f &&
					ControllerManager.Instance.Controller.yAxis < .5f)
			{
				lastRepeat = 0;
			}
			if(Input.GetKeyUp(KeyCode.LeftArrow) || (ControllerManager.Instance.Controller.xAxis < -.5f && didRepeat))
			{
				GameObject obj = FindNearestGuiObject(controllerFocusObject, Vector3.left, .5f);
				if(obj != null)
				{
					controllerFocusObject = obj;
					lastRepeat = Time.realtimeSinceStartup;
				}
			}
			if(Input.GetKeyUp(KeyCode.RightArrow) || (ControllerManager.Instance.Controller.xAxis > .5f && didRepeat))
			{
				GameObject obj = FindNearestGuiObject(controllerFocusObject, Vector3.right, .5f);
				if(obj != null)
				{
					controllerFocusObject = obj;
					lastRepeat = Time.realtimeSinceStartup;
				}
			}
			if(Input.GetKeyUp(KeyCode.UpArrow) || (ControllerManager.Instance.Controller.yAxis > .5f && didRepeat))
			{
				GameObject obj = FindNearestGuiObject(controllerFocusObject, Vector3.up, .5f);
				if(obj != null)
				{
					controllerFocusObject = obj;
					lastRepeat = Time.realtimeSinceStartup;
				}
			}
			if(Input.GetKeyUp(KeyCode.DownArrow) || (ControllerManager.Instance.Controller.yAxis < -.5f && didRepeat))
			{
				GameObject obj = FindNearestGuiObject(controllerFocusObject, Vector3.down, .5f);
				if(obj != null)
				{
					controllerFocusObject = obj;
					lastRepeat = Time.realtimeSinceStartup;
				}
			}
			if(InputStyle == GUIInputStyle.Controller && consoleCursor != null)
			{
				// Parks the console cursor half its scale right and down of the focused object and
				// 0.5 nearer on z, which is the inverse of the offset used in the hit test.
				Vector3 pos = controllerFocusObject.transform.position;
				Vector3 scale = consoleCursor.transform.localScale;
				pos.z -= .5f;
				pos.x += scale.x / 2;
				pos.y -= scale.y / 2;
				consoleCursor.transform.position = pos;
				consoleCursor.GetComponent<Renderer>().enabled = true;
			}
		}
		else if(InputStyle == GUIInputStyle.Controller && consoleCursor != null)
		{
			consoleCursor.GetComponent<Renderer>().enabled = false;
		}
		
		// Tooltips expire 4 seconds of real time after they were created, even if the pointer has
		// not moved.
		if(currentToolTip && 
				Time.realtimeSinceStartup > toolTipTime + 4.0f)
		{
			GameObject.DestroyObject(currentToolTip);
			currentToolTip = null;
		}
		// Stored for the next frame's enter and leave comparison.
		lastGuiObject = guiObj;
	}
}
