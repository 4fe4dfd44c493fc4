using UnityEngine;

// Not used, but don't delete it.
public class MultiTouch : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
}
