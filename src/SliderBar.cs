using UnityEngine;

public class SliderBar : GuiObject
{
    public float percentage = 0;

    //these are the min and max ranges for the slider bar, this technique makes it easier to localize
    public Vector3 buttonMinRange;
    public Vector3 buttonMaxRange;	
      
    public GameObject 		sliderButton;
	public ProgressBarMesh 	progressBar;
	
	public ScrollArea		scrollArea;
    public bool 			horizontal 	= true;
    public bool 			quiet		= false;
	
	public bool IsQuietUpdate
	{
		get { return quiet; }
		set { quiet = value; }
	}

 
     /// <summary>
     /// Gets or sets the percentage of this slider.  This is a percentage value from
     /// 0 to 1.  If there is a progress bar or a scroll area then those get updated
     /// as well.  The slider can be set as 'quiet' so updates don't get passed up (through
     /// PercentageUpdate()).  A lot of slider bars are on dialogs that get refreshed
	 /// with the users profile and we want this to not cause lots of calls up to the profile.
	 /// Another way to think of it is it is like setting the percentage programatically
	 /// with this property and PercentageUpdate only gets updated from user input.
     /// </summary>
     /// <value>
     /// The percentage.
     /// </value>
    public float Percentage 
    {
        get { return percentage; }
        set
        {
            percentage = Mathf.Clamp01(value);
            if (sliderButton)
                sliderButton.transform.localPosition = Vector3.Lerp(buttonMinRange, buttonMaxRange, percentage);
			
			// progress bar
			if ( progressBar )
			{
				progressBar.Progress = percentage;
			}
			
			// scroll area 
			if ( scrollArea )
			{
				scrollArea.T = percentage;
			}
			
			//passing this up to a higher event manager, which we want so that we don't spam the player profile when its quiet.
			if(!quiet)
			{
				PercentUpdate(percentage);
			}
			
        }
        
        
    }

	public virtual void PercentUpdate(float update)
	{
	}

	//this is what controls the movement of the knob along the slider bar.
	public override void OnInputMove (ref RaycastHit hit, bool pressed)
	{
	    if (pressed == true)
	    {       
	        //we need to know how to communicate that this slider has changed
			 if (horizontal == true)
			 {
			 	Percentage = hit.textureCoord.x;
			 }
			 else
			 {
			 	Percentage = hit.textureCoord.y;
			 }
	    }
	    	
		base.OnInputMove (ref hit, pressed);	
	
	}
	
	public override void OnInputPress ()
	{
		GuiManager.Instance.SetFocus(gameObject);
	
	    base.OnInputPress ();
	}
	
	public override void OnInputRelease (bool releasedOverObject)
	{
		GuiManager.Instance.SetFocus(null);

	    base.OnInputRelease (releasedOverObject);
	}
}
