/*
 * Each frame, asks the shared dark-screen manager to show its overlay, passing this object's depth
 * and black flag.
 */
using UnityEngine;

public class DarkScreenObject : MonoBehaviour {
    void Start() {
        
    }
    public bool goBlack;

	void Update() {
		if ( DarkScreenManager.Instance == null ) return;

        Vector3 here = gameObject.transform.position;
        // The manager keeps the smallest depth set each frame, so z 5 requests 5.1.
        DarkScreenManager.Instance.DarkScreenDepth = here.z + 0.1f;
        DarkScreenManager.Instance.GoBlack = goBlack;
	}
}
