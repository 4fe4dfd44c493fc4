using UnityEngine;

/** Spins its object about an axis at a steady rate. */
public class SimpleRotations : MonoBehaviour
{
    public Vector3 axis = Vector3.forward;
    public float degreesPerSecond = 90.0f;

    void Update()
    {
        transform.localRotation = transform.localRotation * Quaternion.AngleAxis(degreesPerSecond * Time.deltaTime, axis);
    }
}
