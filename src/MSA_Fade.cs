/*
 * Animation state that changes an object's alpha from a start value to an end value over a fixed
 * duration, driven by a LerpFloat timer.
 */
using UnityEngine;

public class MSA_Fade : MultiStateAnimation.AnimationState
{
    public MSA_Fade(GameObject obj, float startAlpha, float endAlpha, float duration) : base()
    {
        lerp = new Timers.LerpFloat(startAlpha,endAlpha,duration);
        this.obj = obj;
        this.duration = duration;
    }

    private Timers.LerpFloat lerp;
    public Timers.LerpFloat Timer
    {
        get
        {
            return lerp;
        }
    }

    private GameObject obj;
    private float duration;
    public override float Duration
    {
        get
        {
            return duration;
        }
    }
    public override void BeginAnimation()
    {
        // The timer reads time from the owning controller, so its source is set before StartTimer
        // is called.
        lerp.Source = controller.TimeSource;
        lerp.StartTimer();
        base.BeginAnimation();
    }
    public override bool IsAnimationDone
    {
        get
        {
            return lerp.IsDone;
        }
    }
    public override void ProcessAnimation()
    {
        // Each call writes the lerp's current position to the object as its alpha.
        Utils.SetAlphaColor(obj, lerp.Position, true);
        base.ProcessAnimation();
    }
}
