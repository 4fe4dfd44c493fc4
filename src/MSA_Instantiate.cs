/*
 * An animation step that spawns the prefab at a fixed position with no rotation when it begins. It
 * has zero duration and is done at once.
 */
using UnityEngine;

public class MSA_Instantiate : MultiStateAnimation.AnimationState
{
    public MSA_Instantiate(GameObject prefab, Vector3 position) : base()
    {
        this.prefab = prefab;
        this.position = position;
    }

    public override void BeginAnimation()
    {
        Object.Instantiate(prefab, position, Quaternion.identity);
        base.BeginAnimation();
    }

    private GameObject prefab;
    private Vector3 position;
}
