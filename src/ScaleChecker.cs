using UnityEngine;

/** Checks the scale factors are uniform on the specified object. */
[ExecuteInEditMode]
public class ScaleChecker : MonoBehaviour
{
    /** Floating point rounding error or scales with slight differences in x /y scale factors can be missed. */
    public float tollerance = Mathf.Epsilon;

	// Use this for initialization
	void Start()
    {
	}

	// Update is called once per frame
	void Update()
    {
        Vector3 compoundScale = Vector3.one;
        Transform trans = gameObject.transform;

        // Object and parents.
        while (trans != null)
        {
            compoundScale.x *= trans.localScale.x;
            compoundScale.y *= trans.localScale.y;
            compoundScale.z *= trans.localScale.z;

            trans = trans.parent;
        }

        if (Mathf.Abs(compoundScale.x - compoundScale.y) > tollerance) {
            Utils.LogError("The scalar on " + gameObject.name + " is non-uniform. " + compoundScale.x + " x " + compoundScale.y);
        }
        else {
            Utils.Log("The scalar on " + gameObject.name + " is uniform. " + compoundScale.x + " x " + compoundScale.y);
        }
	}
}
