/*
 * Passes the host GameObject's name to Utils.LogError once, at Start.
 */
using UnityEngine;

public class DelayedTextureLoad : MonoBehaviour 
{
	void Start () 
	{
		Utils.LogError("DelayedTextureLoad: " + this.gameObject.name);
	}
}
