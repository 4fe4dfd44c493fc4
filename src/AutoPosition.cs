using UnityEngine;

[AddComponentMenu("User Interfaces/Auto Position")]
[ExecuteInEditMode]
public class AutoPosition : MonoBehaviour
{
    public bool localPosition = false;

    /** Position when landscape and an HD screen display. */
    public Vector3 landscapeHD = Vector3.zero;
    /** Position when landscape and an SD screen display. */
    public Vector3 landscapeSD = Vector3.zero;
    /** Position when portrait and an HD screen display. */
    public Vector3 portraitHD = Vector3.zero;
    /** Position when portrait and an SD screen display. */
    public Vector3 portraitSD = Vector3.zero;

    public Vector3 landscape54 = Vector3.zero;
    public Vector3 landscape169 = Vector3.zero;
    public Vector3 landscape1610 = Vector3.zero;
    public Vector3 portrait54 = Vector3.zero;
    public Vector3 portrait169 = Vector3.zero;
    public Vector3 portrait1610 = Vector3.zero;

    public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;

    /** Returns the position to use depending on whether the display is HD and the orientation. */
    public Vector3 GetPosition()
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

    /** Changes the position based upon whether the display is HD and the orientation. */
    public void SetPosition()
    {
        if (localPosition == false) {
            transform.position = GetPosition();
        }
        else {
            transform.localPosition = GetPosition();
        }

        lastStyle = ScreenManager.GetDisplayStyle;
    }

    // Use this for initialization
    void Start()
    {
        SetPosition();
    }

    /** Update is called once per frame. */
    public void Update() {
        if (lastStyle == ScreenManager.GetDisplayStyle)
            return;

        SetPosition();
    }
}
