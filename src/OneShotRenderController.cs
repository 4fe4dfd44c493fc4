/*
 * Lets callers add layers to the camera's culling mask for a single render; after each render the
 * mask resets to layer 0 alone.
 */
using UnityEngine;

public class OneShotRenderController : MonoBehaviour
{
	Camera cam = null;
	
	// Use this for initialization
	void Start()
	{
		cam = GetComponent(typeof(Camera)) as Camera;
		if (!cam) Utils.LogError("OneShotRenderController wasn't added to a camera object.");
	}
	
	public void EnableLayer(int layer)
	{
		cam.cullingMask |= 1 << layer;
	}
	
	void OnPostRender()
	{
		cam.cullingMask = 1;
	}
}
