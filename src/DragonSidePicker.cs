/*
 * Fades the object's material alpha: ShowFire raises it toward 1, and it then falls back to 0,
 * both at rateMult per second of frame time.
 */
using UnityEngine;

public class DragonSidePicker : MonoBehaviour
{
    bool rampUp = false;
    public float rateMult = 2.0f;

	public void ShowFire()
	{
		rampUp = true;
	}

	void Start ()
	{
		Utils.SetAlphaColor(gameObject, 0.0f, true);
	}
	
	void Update ()
    {   
        if (!GetComponent<Renderer>().material.HasProperty("_Color"))
            return;
        
        Color c = GetComponent<Renderer>().material.color;
        
        if (rampUp)
        {
            if (c.a < 1.0f)
            {
                // At the default rateMult of 2, a full ramp from 0 to 1 takes half a second.
                c.a = Mathf.Clamp01(c.a + (Time.deltaTime*rateMult));
            }
            else
                rampUp = false;
        }
       
       
        if (!rampUp && c.a > 0.0f)
        { 
            c.a = Mathf.Clamp01(c.a - (Time.deltaTime*rateMult));
        }

        GetComponent<Renderer>().material.color = c;
    }
}
