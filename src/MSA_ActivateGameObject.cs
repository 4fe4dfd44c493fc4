/*
 * Animation state that, when begun, passes its stored object and target active flag to
 * Utils.SetObjectActive, then runs the base begin step.
 */
using UnityEngine;

public class MSA_ActivateGameObject : MultiStateAnimation.AnimationState
{
    public MSA_ActivateGameObject(GameObject obj, bool state) : base()
    {
        this.obj = obj;
        this.state = state;
    }

    public override void BeginAnimation()
    {
        Utils.SetObjectActive(obj, state, true);
        base.BeginAnimation();
    }

    private GameObject obj;
    private bool state;
}
