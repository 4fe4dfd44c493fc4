using UnityEngine;

/** Tells the shape of the screen: its orientation and the nearest of the aspect ratios the layouts are made for. */
public class ScreenManager
{
    public enum DisplayStyle
    {
        None,
        LandScape,
        Landscape43,
        Landscape32,
        Landscape54,
        Landscape169,
        Landscape1610,
        Portrait43,
        Portrait32,
        Portrait54,
        Portrait169,
        Portrait1610
    }

    // Long side over short side, in the order of the styles above
    private static readonly float[] aspects = { 4.0f / 3.0f, 3.0f / 2.0f, 5.0f / 4.0f, 16.0f / 9.0f, 16.0f / 10.0f };

    private static ScreenManager s_Instance = new ScreenManager();

    public static ScreenManager Instance
    {
        get { return s_Instance; }
    }

    public bool IsLandscape
    {
        get { return Screen.width > Screen.height; }
    }

    public static DisplayStyle GetDisplayStyle
    {
        get
        {
            bool landscape = Screen.width > Screen.height;
            float aspect = landscape ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;

            int nearest = 0;
            for (int i = 1; i < aspects.Length; i++)
            {
                if (Mathf.Abs(aspect - aspects[i]) < Mathf.Abs(aspect - aspects[nearest]))
                {
                    nearest = i;
                }
            }

            return (landscape ? DisplayStyle.Landscape43 : DisplayStyle.Portrait43) + nearest;
        }
    }
}
