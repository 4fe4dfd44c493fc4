/*
 * Raises the object 30 units in y while fading it out, once balls are dropping and the level has
 * been loaded for at least startTime seconds.
 */
using UnityEngine;

public class JarLift : MonoBehaviour
{
    private Timers.LerpVector pos;
    public float interval = 0.75f;
    public float startTime = 2.0f;

    private void Start()
    {
        Vector3 startPos = transform.localPosition;
        Vector3 endPos = startPos;
        endPos.y += 30.0f;

        // Both ends share z = -3, so only y changes during the lift.
        startPos.z = -3.0f;
        endPos.z = -3.0f;

        transform.localPosition = startPos;

        pos = new Timers.LerpVector(startPos, endPos, interval);

        
    }

    // Update is called once per frame
    private void Update()
    {
        if (!LevelState.Instance.IsBallsDropping)
            return;

        if(pos.IsTimerRunning)
        {
            if(pos.TimerState == Timers.State.Up ||
                pos.TimerState == Timers.State.Down)
            {
                transform.localPosition = pos.Position;
                Color c = GetComponent<Renderer>().material.color;
                // Alpha falls as the lerp fraction rises. For example, T = 0.25 gives alpha 0.75,
                // and the clamp keeps alpha within 0 to 1.
                c.a = Mathf.Clamp01(1 - pos.T * 1.0f);
                GetComponent<Renderer>().material.color = c;
            }
        }

        // The timer is started after the movement check, so the first move is applied on the next
        // frame.
        if (pos.TimerState == Timers.State.End && Time.timeSinceLevelLoad >= startTime)
            pos.StartTimer(Timers.State.Up);
    }
}
