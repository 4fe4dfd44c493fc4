/*
 * Forces the attached camera's aspect ratio to a fixed width-over-height value for the display
 * style ScreenManager reports, in play mode and in the editor.
 */
using UnityEngine;

/** Snaps the camera's aspect ratio to the nearest match. */
[ExecuteInEditMode]
public class CameraSnapAspect : MonoBehaviour
{
    void SnapAspect()
    {
        // Stays at 1, a square aspect, for any style without a case below, such as None.
        float aspect = 1;

        switch(ScreenManager.GetDisplayStyle)
        {
            case ScreenManager.DisplayStyle.Landscape169:
                aspect = 1.77f;
                break;
            case ScreenManager.DisplayStyle.Landscape1610:
                aspect = 16.0f/10.0f;
                break;
            case ScreenManager.DisplayStyle.Landscape32:
                aspect = 3.0f/2.0f;
                break;
            case ScreenManager.DisplayStyle.Landscape43:
                aspect = 1.3333f;
                break;
            case ScreenManager.DisplayStyle.Landscape54:
                aspect = 5.0f/4.0f;
                break;
            // Portrait values are the inverses of the landscape ones; 16:10, for example, gives
            // 1.6 landscape and 0.625 portrait.
            case ScreenManager.DisplayStyle.Portrait1610:
                aspect = 10.0f/16.0f;
                break;
            case ScreenManager.DisplayStyle.Portrait169:
                aspect = 9.0f/16.0f;
                break;
            case ScreenManager.DisplayStyle.Portrait32:
                aspect = 0.66f;
                break;
            case ScreenManager.DisplayStyle.Portrait43:
                aspect = 3.0f/4.0f;
                break;
            case ScreenManager.DisplayStyle.Portrait54:
                aspect = 4.0f/5.0f;
                break;
        }

        GetComponent<Camera>().aspect = aspect;
    }

    void Start()
    {
        SnapAspect();
    }

    /** Called once per frame. */
    void Update()
    {
        // Runs every frame without checking for a style change, so any aspect set elsewhere on
        // this camera is overwritten on the next frame.
        SnapAspect();
    }
}
