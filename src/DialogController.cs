/*
 * Animates a dialog in and out by sliding, fading or zooming, using an Interval timer and a small
 * state machine run from Update. OpenDialog and CloseDialog only set the state, restart the timer
 * and claim or release the GuiManager modal owner. Update then interpolates position, scale or
 * alpha each frame until the timer is done, when slideIn becomes Open and slideOut becomes Closed.
 * Target and start positions come from an AutoPosition component and are recomputed only when the
 * display style changes.
 */
using UnityEngine;
using Timers;

public class DialogController : MonoBehaviour
{

	/// <summary>
	/// Holds the most recently enabled controller; OnDisable clears it only while it still points
	/// at the disabling instance, so disabling an older dialog leaves a newer one in place.
	/// </summary>
	static public DialogController s_DlgController;

	public enum AnimationEffect
	{
		SlideDown,
		SlideUp,
		SlideLeft,
		SlideRight,
		Fade,
		Zoom,
		ZoomFade
	}

	public AnimationEffect animationStyle;

	public enum state
	{
		slideIn,
		slideOut,
		hold,
		Open,
		Closed
	}


	/// <summary>
	/// Only read in Start to build the timer, so changing it later does not change the running
	/// Interval.
	/// </summary>
	public float rate = 0.75f;
	/// <summary>
	/// Offset between the target and the slide start, e.g. SlideDown with distance 30 starts 30
	/// units above the target.
	/// </summary>
	public float distance = 30;
	
	public state current = state.Closed;
	
	public Vector3 landscapePos;
	public Vector3 portraitPos;
	private ScreenManager.DisplayStyle currentStyle = ScreenManager.DisplayStyle.None;
	
	public Interval timer;
	
	
	public bool localPos = false;
	public Vector3 startScale;
	
	public bool okToClose = true;

	public bool persistent = false;
	public delegate void ClosedCallback();

	public event ClosedCallback DialogOpenEvent;
	public event ClosedCallback DialogClosedEvent;
	public event ClosedCallback DialogAnimatingEvent;

	/// <summary>
	/// Set by the CloseDialog overload, then called once and cleared on the frame the slide-out
	/// finishes.
	/// </summary>
	private ClosedCallback closedCallback = null;

	/// <summary>
	/// Computed only for the four slide styles; Fade and Zoom leave it at its previous value.
	/// </summary>
	public Vector3 start;
	public float time;
	private GameObject restoreFocus;

	static public DialogController Instance
	{
		get
		{
			return s_DlgController;
		}
	}

	/// <summary>
	/// Dialogs still sliding in count as open and dialogs sliding out do not; every controller in
	/// the scene is scanned, not just the static one.
	/// </summary>
	static public bool IsADialogOpen
	{
		get
		{
			if(GuiManager.Instance != null && GuiManager.Instance.IsModal)
			{
				return true;
			}

			DialogController[] dc = (DialogController[])FindObjectsOfType(typeof(DialogController));
			if(dc == null)
			{
				return false;
			}
			foreach (DialogController d in dc)
			{
				if(d.current == DialogController.state.Open || d.current == DialogController.state.slideIn)
				{
					return true;
				}
			}
			return false;
		}
	}


	public bool IsOkToClose
	{
		get
		{
			return okToClose;
		}

		set
		{
			okToClose = value;
		}
	}

	/// <summary>
	/// Each CloseDialog call also clears the modal owner; dialogs already closing or closed return
	/// early inside CloseDialog.
	/// </summary>
	static public void CloseAllDialogs()
	{
		DialogController[] dc = (DialogController[])FindObjectsOfType(typeof(DialogController));
		if(dc == null)
		{
			return;
		}
		foreach (DialogController d in dc)
		{
			d.CloseDialog();
		}
	}

	/// <summary>
	/// Looks only at the last enabled controller and, unlike IsADialogOpen, treats one still
	/// sliding in as not open.
	/// </summary>
	static public bool IsDialogOpen
	{
		get
		{
			if(s_DlgController == null)
			{
				return false;
			}
			return s_DlgController.current == state.Open;
		}
	}


	public bool IsThisDialogOpen
	{
		get
		{
			return current == state.Open;
		}
	}

	static public void CloseParentDialog(GameObject obj)
	{
		DialogController dc = GetParentDialog(obj);
		if(dc != null)
		{
			dc.CloseDialog();
		}
	}

	/// <summary>
	/// Starts at obj itself and climbs the parents, returning the nearest DialogController, or null
	/// once a root without one is reached.
	/// </summary>
	static public DialogController GetParentDialog(GameObject obj)
	{
		while(obj != null)
		{
			DialogController dc = obj.GetComponent<DialogController>();
			if(dc != null)
			{
				return dc;
			}
			else if(obj.transform.parent == null)
			{
				return null;
			}
			else
			{
				obj = obj.transform.parent.gameObject;
			}
		}
		return null;
	}

	public void CloseDialog()
	{
		// Repeated close calls return here so the slide-out timer is not restarted midway.
		if(current == state.slideOut || current == state.Closed)
		{
			return;
		}
		current = state.slideOut;
		timer.StartTimer();
		if(GuiManager.Instance != null)
		{
			GuiManager.Instance.SetModalOwner(null);
		}

	}
	public void CloseDialog(ClosedCallback callback)
	{
		// Because of this guard, a callback passed while the dialog is already closing is dropped
		// and the earlier one is kept.
		if(current == state.slideOut || current == state.Closed)
		{
			return;
		}
		closedCallback = callback;
		current = state.slideOut;
		timer.StartTimer();
		if(GuiManager.Instance != null)
		{
			GuiManager.Instance.SetModalOwner(null);
		}
	}
	
	public void OpenDialog()
	{
		// Only Open is guarded, so a call during slideOut turns the dialog back to slideIn.
		if(current == state.Open )
		{
			return;
		}
		
		if(GuiManager.Instance != null)
		{
			GuiManager.Instance.AbortGuiTracking();
		}

		// A call while the timer is still running keeps the current timer progress instead of
		// restarting it.
		if (!timer.IsTimerRunning || timer.IsDone)
		{
			timer.StartTimer();
		}

		if(GuiManager.Instance != null)
		{
			GuiManager.Instance.SetModalOwner(gameObject);
		}
		else
		{
			Utils.LogError("Exepcted to find a camera with a GUI Manager attached for the dialog controller: " + gameObject.name +  " in " + Application.loadedLevelName);
		}
		current = state.slideIn;
	}

	void OnEnable()
	{
		s_DlgController = this;
	}
	void OnDisable()
	{
		if(s_DlgController == this)
			s_DlgController = null;
	}

	public bool IsAnimating
	{
		get
		{
			return !timer.IsDone;
		}
	}

	AutoPosition autoPosition = null;
	void UpdatePositions()
	{
		if(autoPosition == null)
		{
			return;
		}

		// currentStyle starts as None, so the first call with an AutoPosition always computes
		// positions; later calls do so only after the display style changes.
		if(currentStyle == ScreenManager.GetDisplayStyle)
		{
			return;
		}


		currentStyle = ScreenManager.GetDisplayStyle;
		localPos = autoPosition.localPosition;
		if(ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.LandScape)
		{
			landscapePos = autoPosition.GetPosition();
		}
		else
		{
			landscapePos = autoPosition.GetPosition();
		}

		switch(animationStyle)
		{
		case AnimationEffect.SlideDown:
			start = landscapePos + Vector3.up * distance;
			break;
			
		case AnimationEffect.SlideUp:
			start = landscapePos + Vector3.down * distance;
			break;
			
		case AnimationEffect.SlideLeft:
			start = landscapePos + Vector3.right * distance;
			break;
			
		case AnimationEffect.SlideRight:
			start = landscapePos + Vector3.left * distance;
			break;			
			
		}
	}

	private bool IsSlidingAnimation
	{
		get
		{
			return animationStyle == AnimationEffect.SlideDown ||
				animationStyle == AnimationEffect.SlideLeft ||
					animationStyle == AnimationEffect.SlideRight ||
					animationStyle == AnimationEffect.SlideUp;
		}
	}

	private bool guiEnabledState = true;

	/// <summary>
	/// GUI input is switched off from here until the end of Start; the saved GuiEnabled value is
	/// restored there.
	/// </summary>
	void Awake()
	{
		if(GuiManager.Instance)
		{
			guiEnabledState = GuiManager.Instance.GuiEnabled;
			GuiManager.Instance.GuiEnabled = false;
		}
	}
	// Use this for initialization
	void Start()
	{
		timer = new Interval(rate);
		timer.Source = TimeSource.RealTime;

		if(GetComponent<AutoScalar>() != null)
		{
			GetComponent<AutoScalar>().SetBaseline();

		}

		startScale = gameObject.transform.localScale;

		autoPosition = GetComponent<AutoPosition>();
		UpdatePositions();

		// Without an AutoPosition the dialog is parked 10000 units up, and UpdatePositions never
		// fills landscapePos or start, so their inspector values drive the animation.
		if(!autoPosition)
		{
			gameObject.transform.position = Vector3.up * 10000;
		}
		else if(localPos)
		{
			gameObject.transform.localPosition = start;
		}
		else
		{
			gameObject.transform.position = start;
		}

		// Persistent dialogs wait for an explicit OpenDialog; others start sliding in at once.
		if(!persistent)
		{
			OpenDialog();
		}

		if(GuiManager.Instance)
		{
			GuiManager.Instance.GuiEnabled = guiEnabledState;
		}
	}
	




	
	// Update is called once per frame
	void Update()
	{
		UpdatePositions();
		time = timer.T;
		if(current == state.slideOut)
		{
			// The callback runs before the state becomes Closed; non-persistent dialogs are
			// destroyed and Update returns, while persistent ones still get the final pose applied
			// below.
			if(timer.IsDone)
			{
				if(closedCallback != null)
				{
					closedCallback();
					closedCallback = null;
				}
				current = state.Closed;
				if (!persistent)
				{
					DestroyObject(gameObject);
					return;
				}
			}

			// On close a slide runs from the target back to start; other styles pin the object to
			// the target and drive scale or alpha instead, with ZoomFade doing both.
			if(IsSlidingAnimation)
			{
				if(localPos)
				{
					gameObject.transform.localPosition = Vector3.Lerp(landscapePos, start, timer.T);
				}
				else
				{
					gameObject.transform.position = Vector3.Lerp(landscapePos, start, timer.T);
				}
			}
			else
			{
				if(localPos)
				{
					gameObject.transform.localPosition = landscapePos;
				}
				else
				{
					gameObject.transform.position = landscapePos;
				}
				if(animationStyle == AnimationEffect.Zoom || animationStyle == AnimationEffect.ZoomFade )
				{
					gameObject.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, timer.T);
				}
				if(animationStyle == AnimationEffect.Fade || animationStyle == AnimationEffect.ZoomFade)
				{
					Utils.SetAlphaColor(gameObject, 1f - timer.T);
				}
			}
			
		}

		if(current == state.slideIn)
		{

			// The state flips before the pose is applied, so the finishing frame still positions
			// the dialog.
			if(timer.IsDone)
			{
				current = state.Open;
			}

			if(IsSlidingAnimation)
			{
				if(localPos)
				{
					gameObject.transform.localPosition = Vector3.Lerp(start, landscapePos, timer.T);
				}
				else
				{
					gameObject.transform.position = Vector3.Lerp(start, landscapePos, timer.T);
				}
			}
			else
			{
				if(localPos)
				{
					gameObject.transform.localPosition = landscapePos; ;
				}
				else
				{
					gameObject.transform.position = landscapePos;
				}
				if(animationStyle == AnimationEffect.Zoom || animationStyle == AnimationEffect.ZoomFade )
				{
					gameObject.transform.localScale = Vector3.Lerp(Vector3.zero, startScale, timer.T);
				}
				if(animationStyle == AnimationEffect.Fade || animationStyle == AnimationEffect.ZoomFade)
				{
					Utils.SetAlphaColor(gameObject, timer.T);
				}
			}
		}

		

	}
}
