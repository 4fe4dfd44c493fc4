/*
 * Makes this object follow one ball. BeginTrackingMarble stores the ball, activates the object and
 * snaps it to the ball, and Update keeps it following each frame. StopTrackingMarble hides the
 * object and moves it to x -1000, as Start also does at launch.
 */
using UnityEngine;

public class SpecialMarbleTracker : MonoBehaviour
{
  
    public BallDescriptor trackMarble = null;
    public bool rotateMarble = true;


    public void BeginTrackingMarble(BallDescriptor ball)
    {
        trackMarble = ball;
        gameObject.SetActive(true);
        // I add this because it makes it so that the objects don't get left behind by the camera fade
        if (gameObject.GetComponent<SimpleRotations>() != null)
        {
            gameObject.GetComponent<SimpleRotations>().enabled = false;
            gameObject.GetComponent<SimpleRotations>().enabled = true;
        }
        UpdateMarblePosition();
    }

    public bool StopTrackingMarble(BallDescriptor ball)
    {
        // Tracking ends only for the ball that matches by BallIndex; any other ball returns false
        // and leaves this object unchanged.
        if (ball.BallIndex != trackMarble.BallIndex)
            return false;
        gameObject.SetActive(false);
        trackMarble = null;
        transform.position = Vector3.left * 1000.0f;
        return true;
    }
    public bool IsTrackingMarble
    {
        get
        {
            return trackMarble != null;
        }
    }

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
        transform.position = Vector3.left * 1000.0f;
    }

    private void UpdateMarblePosition()
    {
        Vector3 pos = trackMarble.Position;
        // The object sits one unit toward negative z from the ball's position.
        pos.z--;
        gameObject.transform.localPosition = pos;
        if (rotateMarble)
        {
            // The ball's rotation is converted from radians to degrees and applied about the z
            // axis; with rotateMarble off, the object keeps the identity rotation.
            gameObject.transform.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * trackMarble.Rotation, Vector3.forward);
        }
        else
        {
            gameObject.transform.rotation = Quaternion.identity;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (trackMarble)
        {
            UpdateMarblePosition();
        }
    }
}
