using UnityEngine;

public class MSA_Callback : MultiStateAnimation.AnimationState
{
    public MSA_Callback(EventCallback callback, object data) : base()
    {
        this.callback = callback;
        obj = data;
    }

    public override void BeginAnimation()
    {
        callback(obj);
        base.BeginAnimation();
    }

    private object obj;
    private EventCallback callback;
}
