/*
 * Fades this object's material out and back in to swap it. SwapMaterial stores the requested
 * material and makes fadeRate negative, so Update lowers alpha. When alpha reaches zero, Update
 * installs the pending material on the Renderer and makes the rate positive again so alpha climbs
 * back toward one. A null material hides the renderer only if disableOnNull was requested.
 */
using UnityEngine;

public class FadeSwapMaterials : MonoBehaviour
{
    private bool disableOnNull;
    private Material currentMaterial;
    private Material newMaterial;
    public float fadeRate = 0.5f;
    float alpha = 1f;


    public void SwapMaterial(Material m, bool disableOnNull)
    {
        // Ignore swap requests to the same object
        if (newMaterial != null && m != null && newMaterial.name == m.name)
            return;

        // Ignore successive requests for no material
        if (currentMaterial == null && m == null)
            return;

        // Ignore same objects if currently fading
        if (currentMaterial != null && m != null && currentMaterial.name == m.name)
            return;

        this.disableOnNull = disableOnNull;
        newMaterial = m;
        // Abs keeps the rate negative even if a swap is requested mid-fade.
        fadeRate = -Mathf.Abs(fadeRate);
    }

    void Start()
    {
        currentMaterial = GetComponent<Renderer>().material;
        alpha = 1f;
    }

    void Update()
    {
        // Clamp01 below pins alpha at exactly zero, so this test catches the end of the fade-out.
        if (Mathf.Approximately( alpha, 0f))
        {
            fadeRate = Mathf.Abs(fadeRate);
            currentMaterial = newMaterial;
            newMaterial = null;

            if (disableOnNull && currentMaterial == null)
                GetComponent<Renderer>().enabled = false;

            if (currentMaterial != null) 
                GetComponent<Renderer>().enabled = true; 

            GetComponent<Renderer>().material = currentMaterial;
        }
        
        // With fadeRate 0.5, each fade direction takes two seconds.
        alpha = Mathf.Clamp01(alpha + Time.deltaTime * fadeRate);
        Utils.SetAlphaColor(gameObject, alpha, false);
    }
}
