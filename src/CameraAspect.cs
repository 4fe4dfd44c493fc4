using UnityEngine;

/** Keeps the camera's aspect ratio at the screen's own (CameraSnapAspect snaps it to the nearest layout instead). */
[ExecuteInEditMode]
public class CameraAspect : MonoBehaviour
{
    void SetAspect()
    {
        GetComponent<Camera>().aspect = (float)Screen.width / Screen.height;
    }

    void Start()
    {
        SetAspect();
    }

    void Update()
    {
        SetAspect();
    }
}
