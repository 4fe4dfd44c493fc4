/*
 * An animation step that moves an object between two points over its duration, in local or world
 * space. T comes from an Interval on the controller's time source.
 */
using UnityEngine;

public class MSA_Move : MultiStateAnimation.AnimationState
{
    public MSA_Move(GameObject obj, Vector3 startPos, Vector3 endPos, bool local, float duration) : base()
    {
        // The Interval keeps its default Forward direction and Linear style, so T is clamped to
        // 0..1 and the move has no easing.
        lerpPos = new Timers.Interval(duration);
        this.local = local;
        this.obj = obj;
        this.duration = duration;
        this.startPos = startPos;
        this.endPos = endPos;
    }

    private Timers.Interval lerpPos;

    private bool local;
    private GameObject obj;
    private float duration;
    private Vector3 startPos;
    private Vector3 endPos;

    public override float Duration
    {
        get
        {
            return duration;
        }
    }

    public override void BeginAnimation()
    {
        // controller is set by MultiStateAnimation.AddAnimation, so the step must be added before
        // it begins. A real-time timeline then moves it in real time.
        lerpPos.Source = controller.TimeSource;
        lerpPos.StartTimer();
        base.BeginAnimation();
    }

    public override bool IsAnimationDone
    {
        get
        {
            // The step ends once elapsed time reaches duration. A duration of 0 or less is done on
            // the first frame.
            return lerpPos.IsDone;
        }
    }

    public override void ProcessAnimation()
    {
        if(obj != null)
        {
            if(local)
            {
                obj.transform.localPosition = Vector3.Lerp(startPos, endPos, lerpPos.T);
            }
            else
            {
                obj.transform.position = Vector3.Lerp(startPos, endPos, lerpPos.T);
            }
        }
        base.ProcessAnimation();
    }

    public override void EndAnimation()
    {
        // This snaps to endPos, because the last processed frame's T may have fallen short of 1.
        if(obj != null)
        {
            if(local)
            {
                obj.transform.localPosition = endPos;
            }
            else
            {
                obj.transform.position = endPos;
            }
        }
        base.EndAnimation();
    }
}
