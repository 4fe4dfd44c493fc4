/*
 * Paints this object's renderer red while Utils reports the mouse pressed and green otherwise,
 * rechecked every frame.
 */
using UnityEngine;

public class InputState : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (Utils.IsMousePressed())
        {
            this.GetComponent<Renderer>().material.color = new Color(1f, 0f, 0f, 1f);
        }
        else
        {
            this.GetComponent<Renderer>().material.color = new Color(0f, 1f, 0f, 1f);
        }
    }
}
