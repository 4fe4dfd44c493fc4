using UnityEngine;

public class F2POnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(!ApplicationState.IsFreeToPlay)
            Object.DestroyObject(gameObject);        
    }
}
