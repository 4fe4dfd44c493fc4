/*
 * Animation state that moves an object from a fixed start position toward a target transform over
 * a duration, in either local or world space. BeginAnimation ties the Interval timer to the
 * controller's time source and starts it, ProcessAnimation interpolates by the timer's T, and
 * EndAnimation places the object on the target.
 */
using UnityEngine;

public class MSA_MoveToObject : MultiStateAnimation.AnimationState
{
    public MSA_MoveToObject(GameObject obj, Vector3 startPos, Transform target, bool local, float duration) : base()
    {
        lerpPos = new Timers.Interval(duration);
        this.local = local;
        this.obj = obj;
        this.duration = duration;
        this.target = target;
        this.startPos = startPos;
    }

    private Timers.Interval lerpPos;
    public Timers.Interval Timer
    {
        get
        {
            return lerpPos;
        }
    }

    private bool local;
    private GameObject obj;
    private Transform target;
    private float duration;
    private Vector3 startPos;

    public override float Duration
    {
        get
        {
            return duration;
        }
    }

    public override void BeginAnimation()
    {
        lerpPos.Source = controller.TimeSource;
        lerpPos.StartTimer();
        base.BeginAnimation();
    }

    public override bool IsAnimationDone
    {
        get
        {
            return lerpPos.IsDone;
        }
    }

    public override void ProcessAnimation()
    {
        if(obj != null)
        {
            if(local)
            {
                // The target's position is read on every call, so a target that moves is followed;
                // for example, start (0,0,0), target (10,0,0) and T 0.25 give (2.5,0,0).
                obj.transform.localPosition = Vector3.Lerp(startPos, target.localPosition,lerpPos.T);
            }
            else
            {
                obj.transform.position = Vector3.Lerp(startPos, target.position,lerpPos.T);
            }
        }
        base.ProcessAnimation();
    }
    public override void EndAnimation()
    {
        if(local)
        {
            // Setting the target position directly makes the final position exact, whatever T was
            // last sampled.
            obj.transform.localPosition = target.localPosition;
        }
        else
        {
            obj.transform.position = target.position;
        }
        base.EndAnimation();
    }
}
