/*
 * Animation state that sets an object's local rotation about a fixed axis to an angle that grows
 * with an Interval timer's T over a set duration.
 */
using UnityEngine;

public class MSA_RotateAxis : MultiStateAnimation.AnimationState
{
    public MSA_RotateAxis(GameObject obj, Vector3 axis, float rate, float duration) : base()
    {
        timer = new Timers.Interval(duration);
        this.obj = obj;
        this.duration = duration;
        this.rate = rate;
        this.axis = axis;
    }

    private Timers.Interval timer;
    public Timers.Interval Timer
    {
        get
        {
            return timer;
        }
    }

    private GameObject obj;
    private float duration;
    private float rate;
    private Vector3 axis;

    public override float Duration
    {
        get
        {
            return duration;
        }
    }

    public override void BeginAnimation()
    {
        // Time comes from the owning controller, so the source is assigned before the timer
        // starts.
        timer.Source = controller.TimeSource;
        timer.StartTimer();
        base.BeginAnimation();
    }
    public override bool IsAnimationDone
    {
        get
        {
            return timer.IsDone;
        }
    }
    public override void ProcessAnimation()
    {
        // This replaces the rotation rather than adding to it; the angle in degrees is rate times
        // T, so rate 90 and T 0.5 give 45 degrees.
        obj.transform.localRotation = Quaternion.AngleAxis(rate * timer.T, axis);
        base.ProcessAnimation();
    }
}
