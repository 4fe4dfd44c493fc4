using UnityEngine;

// One in-level tutorial. Subclasses decide when it may show and keep its completion.
public class TutorialItem
{
	bool isCompleted = false;
	bool isOkToShow = true;
	bool isShowing = false;

	public virtual bool IsCompleted
	{
		get { return isCompleted; }
		set { isCompleted = value; }
	}

	public virtual bool IsOkToShow
	{
		get { return isOkToShow; }
		set { isOkToShow = value; }
	}

	public bool IsShowing
	{
		get { return isShowing; }
		set { isShowing = value; }
	}

	// Called when its pop-up opens
	public virtual void NotifyStartShowing()
	{
	}

	// Called when its pop-up closes
	public virtual void NotifyHide()
	{
	}
}
