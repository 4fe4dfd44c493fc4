/*
 * Deactivates its GameObject at Start, unless ApplicationState.IsPreRelease is true, keeping it
 * active.
 */
using UnityEngine;

public class DisableOnRelease : MonoBehaviour 
{
    void Start () 
    {
        if (ApplicationState.IsPreRelease)
            return;

        this.gameObject.SetActive(false);
	}

    void Update()
    {
    }
}
