// Stand-in for the game maker's gamepad layer (ControllerManager and its Controller): these machines have no gamepad,
// so the one controller is always at rest: both axes and the rotation at 0 and no button down.
using UnityEngine;

public class ControllerManager
{
    private static ControllerManager s_Instance = new ControllerManager();

    private Controller controller = new Controller();

    public static ControllerManager Instance
    {
        get { return s_Instance; }
    }

    public Controller Controller
    {
        get { return controller; }
    }
}

public class Controller
{
    public enum ButtonID
    {
        A,
        Up,
        Down
    }

    private float x = 0.0f;
    private float y = 0.0f;
    private float rotation = 0.0f;
    private bool[] down = new bool[System.Enum.GetValues(typeof(ButtonID)).Length];
    private bool[] pressed = new bool[System.Enum.GetValues(typeof(ButtonID)).Length];

    public float xAxis
    {
        get { return x; }
    }

    public float yAxis
    {
        get { return y; }
    }

    public float yRotation
    {
        get { return rotation; }
    }

    /** True while the button is held. */
    public bool IsButtonDown(ButtonID id)
    {
        return down[(int)id];
    }

    /** True in the frame the button went down. */
    public bool IsButtonPressed(ButtonID id)
    {
        return pressed[(int)id];
    }
}
