/*
 * Declares an animation state with no behaviour beyond its base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class MSA_NoTransitionSwapTextures : MultiStateAnimation.AnimationState
{
    public MSA_NoTransitionSwapTextures() : base() { }
}
