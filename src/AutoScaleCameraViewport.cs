/*
 * Sets the attached camera's viewport rect and field of view from two per-display-style tables,
 * and applies them again whenever the style reported by ScreenManager changes. SetCamera reads the
 * current style through GetViewport and GetFOV, writes both results to the Camera component, then
 * records that style in lastStyle. Start applies the values once, and Update applies them again
 * only when the style differs from lastStyle. Both lookups map each named aspect style to its own
 * field. Any other style falls back to one of the four HD/SD and landscape/portrait values, chosen
 * through Utils. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Auto Scale Camera Viewport")]
[ExecuteInEditMode]
public class AutoScaleCameraViewport : MonoBehaviour
{
    /** Viewport rect to use when landscape and an HD screen display. */
    public Rect landscapeHD = new Rect(0,0,1,1);
    /// <summary>
    /// Every rect defaults to the full view (x 0, y 0, width 1, height 1), in Camera.rect's
    /// normalized viewport units.
    /// </summary>
    public Rect landscapeSD = new Rect(0,0,1,1);
    public Rect portraitHD = new Rect(0,0,1,1);
    public Rect portraitSD = new Rect(0,0,1,1);

    public Rect landscape54 = new Rect(0,0,1,1);
    public Rect portrait54 = new Rect(0,0,1,1);
    public Rect landscape169 = new Rect(0,0,1,1);
    public Rect portrait169 = new Rect(0,0,1,1);
    public Rect landscape1610 = new Rect(0,0,1,1);
    public Rect portrait1610 = new Rect(0,0,1,1);


    /// <summary>
    /// Field of view in degrees for each style, picked by GetFOV in the same slot GetViewport uses
    /// for the rect.
    /// </summary>
    public float landscapeHDFOV = 60;
    public float landscapeSDFOV = 60;
    public float portraitHDFOV = 60;
    public float portraitSDFOV = 60;

    public float landscape54FOV = 60;
    public float portrait54FOV = 60;
    public float landscape169FOV = 60;
    public float portrait169FOV = 60;
    public float landscape1610FOV = 60;
    public float portrait1610FOV = 60;

    /// <summary>
    /// Style applied by the most recent SetCamera call; Update compares against it so the camera is
    /// rewritten only after the style changes.
    /// </summary>
    public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;
    
    public Rect GetViewport()
    {
        switch(ScreenManager.GetDisplayStyle)
        {
            case ScreenManager.DisplayStyle.Landscape43:
                return landscapeHD;
            case ScreenManager.DisplayStyle.Portrait43:
                return portraitHD;
            case ScreenManager.DisplayStyle.Landscape32:
                return landscapeSD;
            case ScreenManager.DisplayStyle.Portrait32:
                return portraitSD;

            case ScreenManager.DisplayStyle.Landscape54:
                return landscape54;
            case ScreenManager.DisplayStyle.Portrait54:
                return portrait54;
            case ScreenManager.DisplayStyle.Landscape169:
                return landscape169;
            case ScreenManager.DisplayStyle.Portrait169:
                return portrait169;
            case ScreenManager.DisplayStyle.Landscape1610:
                return landscape1610;
            case ScreenManager.DisplayStyle.Portrait1610:
                return portrait1610;
        }

        // Reached only for styles with no case above, such as None; the choice then depends on HD
        // versus SD and landscape versus portrait.
        if (Utils.IsHDDisplay)
        {
            if (Utils.IsLandscape) {
                return landscapeHD;
            }
            return portraitHD;
        }

        if (Utils.IsLandscape) {
            return landscapeSD;
        }
        return portraitSD;
    }

    /// <summary>
    /// Same mapping as GetViewport, case for case, so the rect and the field of view always come
    /// from matching fields.
    /// </summary>
    public float GetFOV()
    {
        switch(ScreenManager.GetDisplayStyle)
        {
            case ScreenManager.DisplayStyle.Landscape43:
                return landscapeHDFOV;
            case ScreenManager.DisplayStyle.Portrait43:
                return portraitHDFOV;
            case ScreenManager.DisplayStyle.Landscape32:
                return landscapeSDFOV;
            case ScreenManager.DisplayStyle.Portrait32:
                return portraitSDFOV;

            case ScreenManager.DisplayStyle.Landscape54:
                return landscape54FOV;
            case ScreenManager.DisplayStyle.Portrait54:
                return portrait54FOV;
            case ScreenManager.DisplayStyle.Landscape169:
                return landscape169FOV;
            case ScreenManager.DisplayStyle.Portrait169:
                return portrait169FOV;
            case ScreenManager.DisplayStyle.Landscape1610:
                return landscape1610FOV;
            case ScreenManager.DisplayStyle.Portrait1610:
                return portrait1610FOV;
        }

        if (Utils.IsHDDisplay)
        {
            if (Utils.IsLandscape) {
                return landscapeHDFOV;
            }
            return portraitHDFOV;
        }

        if (Utils.IsLandscape) {
            return landscapeSDFOV;
        }
        return portraitSDFOV;
    }

    public void SetCamera()
    {
        GetComponent<Camera>().rect = GetViewport();
        GetComponent<Camera>().fov = GetFOV();
        // Stored after both camera writes, so Update skips further work until ScreenManager
        // reports a different style.
        lastStyle =ScreenManager.GetDisplayStyle;
    }

    void Start()
    {
        SetCamera();
    }

    void Update()
    {
        if (lastStyle == ScreenManager.GetDisplayStyle)
            return;

        SetCamera();
    }
}
