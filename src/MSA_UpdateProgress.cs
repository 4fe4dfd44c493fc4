/*
 * Declares an animation state with no behaviour beyond its base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSA_UpdateProgress : MultiStateAnimation.AnimationState
{

    public MSA_UpdateProgress() : base() { }
    
}
