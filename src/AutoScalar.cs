using UnityEngine;

[AddComponentMenu("User Interfaces/Auto Scale")]
[ExecuteInEditMode]
public class AutoScalar : MonoBehaviour
{
    /** Scale to start with, typically this is the scale based upon the HD magnification. */
    public Vector3 baselineScale;

    /** Scale when landscape and an HD screen display. */
    public Vector3 landscapeHD = Vector3.one;

    public Vector3 landscapeSD = Vector3.one;
    
    public Vector3 portraitHD = Vector3.one;

    public Vector3 portraitSD = Vector3.one;

    public Vector3 landscape54 = Vector3.one;
    public Vector3 portrait54 = Vector3.one;

    public Vector3 landscape169 = Vector3.one;
    public Vector3 portrait169 = Vector3.one;

    public Vector3 landscape1610 = Vector3.one;
    public Vector3 portrait1610 = Vector3.one;

    float uniformScalar = 1;

    public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;

    /** Changes the scale based upon whether the display is HD and the orientation. */
    public void SetScale()
    {
        Vector3 scale = baselineScale;
        Vector3 mod = Vector3.one;

        switch(ScreenManager.GetDisplayStyle)
        {
            case ScreenManager.DisplayStyle.Landscape43:
                mod = landscapeHD;
                break;
            case ScreenManager.DisplayStyle.Portrait43:
                mod = portraitHD;
                break;
            case ScreenManager.DisplayStyle.Landscape32:
                mod = landscapeSD;
                break;
            case ScreenManager.DisplayStyle.Portrait32:
                mod = portraitSD;
                break;
            case ScreenManager.DisplayStyle.Landscape54:
                mod = landscape54;
                break;
            case ScreenManager.DisplayStyle.Portrait54:
                mod = portrait54;
                break;
            case ScreenManager.DisplayStyle.Landscape169:
                mod = landscape169;
                break;
            case ScreenManager.DisplayStyle.Portrait169:
                mod = portrait169;
                break;
            case ScreenManager.DisplayStyle.Landscape1610:
                mod = landscape1610;
                break;
            case ScreenManager.DisplayStyle.Portrait1610:
                mod = portrait1610;
                break;
        }

        scale.x *= (mod.x * uniformScalar);
        scale.y *= (mod.y * uniformScalar);
        scale.z *= (mod.z * uniformScalar);
        gameObject.transform.localScale = scale;
        lastStyle = ScreenManager.GetDisplayStyle;
    }

    /** A uniform factor applied on top of the display dependent scale. */
    public float UniformScalar {
        get { return uniformScalar; }
        set {
            uniformScalar = value;
            SetScale();
        }
    }

    /** Takes the current scale as baseline if none is set, then applies the display dependent scale. */
    public void SetBaseline()
    {
        if (baselineScale == Vector3.zero)
            baselineScale = transform.localScale;
        SetScale();
    }

    // Use this for initialization
    void Start()
    {
        SetBaseline();
    }

    /** Update is called once per frame. */
    public void Update()
    {
        if (lastStyle == ScreenManager.GetDisplayStyle)
            return;

        SetScale();
    }
}
