using UnityEngine;

public class Snow : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		if (!GameDB.Instance.HasSnow)
		{
			Object.DestroyObject (gameObject);
		}
	}
}
