// Stand-in for the game maker's multi-touch layer (TouchManager and its Touch): these machines have no touch screen,
// so the list of fingers on the screen is always empty.
using UnityEngine;

public class TouchManager
{
    public class Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    private static TouchManager s_Instance = new TouchManager();

    private Touch[] touches = new Touch[0];

    public static TouchManager Instance
    {
        get { return s_Instance; }
    }

    public Touch[] Touches
    {
        get { return touches; }
    }
}
