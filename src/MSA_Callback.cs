/*
 * When this animation state begins, it passes the stored data to the stored callback, then runs
 * the base begin logic.
 */
using UnityEngine;

public class MSA_Callback : MultiStateAnimation.AnimationState
{
    public MSA_Callback(EventCallback callback, object data) : base()
    {
        this.callback = callback;
        this.data = data;
    }

    public override void BeginAnimation()
    {
        callback(data);
        base.BeginAnimation();
    }

    private object data;
    private EventCallback callback;
}
