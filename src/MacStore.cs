using UnityEngine;

public class MacStore : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Object.DestroyObject(gameObject);
	}
}
