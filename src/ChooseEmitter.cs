/*
 * Holds four BallEmitter references; Update only clears its first-frame flag and does nothing
 * after that.
 */
using UnityEngine;

public class ChooseEmitter : MonoBehaviour
{
    public BallEmitter leftDragon;
    public BallEmitter rightDragon;
    public BallEmitter leftCenterDragon;
    public BallEmitter rightCenterDragon;

    bool first = true;

    void Update()
    {
        if (!first)
        {
            return;
        }
        first = false;
    }
}
