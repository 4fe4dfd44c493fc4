/*
 * Declares an animation state with no behaviour beyond its base class.
 */
using UnityEngine;

public class MSA_SwapValue : MultiStateAnimation.AnimationState
{
    public MSA_SwapValue() : base()
    {

    }

}
