/*
 * Fades the renderer from opaque to transparent once balls are dropping and the level has been
 * loaded for at least startTime seconds, then deactivates the object.
 */
using UnityEngine;

public class JarFade : MonoBehaviour
{

    private Timers.LerpFloat alpha;
    public float interval = 0.75f;
    public float startTime = 2.0f;

    private void Start()
    {
        // Lerps alpha from 1 down to 0 over interval.
        alpha = new Timers.LerpFloat(1,0,interval);

        Color c = GetComponent<Renderer>().material.color;
        c.a = 1.0f;
        GetComponent<Renderer>().material.color = c;

        Vector3 pos = transform.localPosition;
        pos.z = -5.0f;
        transform.localPosition = pos;
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing happens until balls drop, so the fade may start well after startTime.
        if (!LevelState.Instance.IsBallsDropping)
            return;

        // The fade starts only from the End state. When it is done, the object is deactivated
        // below, so it does not restart.
        if (alpha.TimerState == Timers.State.End && Time.timeSinceLevelLoad >= startTime)
            alpha.StartTimer(Timers.State.Out);

        if (alpha.IsTimerRunning)
        {
            if (alpha.TimerState == Timers.State.In ||
                alpha.TimerState == Timers.State.Out)
            {
                Color c = GetComponent<Renderer>().material.color;
                c.a = alpha.Position;
                GetComponent<Renderer>().material.color = c;
            }
        }
        if (alpha.IsDone)
            gameObject.SetActive(false);
    }
}
