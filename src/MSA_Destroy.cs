/*
 * Animation state that hands its stored object to Utils.DestroyObject when begun.
 */
using UnityEngine;

public class MSA_Destroy : MultiStateAnimation.AnimationState
{
    public MSA_Destroy(GameObject obj) : base()
    {
        this.obj = obj;
    }

    public override void BeginAnimation()
    {
        // Passed by ref, so the call may reassign the field.
        Utils.DestroyObject(ref obj);
        base.BeginAnimation();
    }

    private GameObject obj;
}
