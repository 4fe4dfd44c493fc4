using UnityEngine;

/** Zooms and fades an object in (from nothing to its own scale and full alpha) or out (back to nothing). */
public class AnimateZoomFade : MonoBehaviour
{
    public float duration = 0.25f;

    private Vector3 baseScale;
    private bool init = false;
    private float from = 1.0f;
    private float to = 1.0f;
    private float elapsed = 0.0f;
    private bool animating = false;
    private bool deactivateWhenDone = false;
    private bool children = true;

    /** instant: jump to the end; deactivate: hide the object when done; includeChildren: fade and hide its children too. */
    public void AnimateIn(bool instant, bool deactivate, bool includeChildren)
    {
        Begin(0.0f, 1.0f, instant, deactivate, includeChildren);
    }

    public void AnimateOut(bool instant, bool deactivate, bool includeChildren)
    {
        Begin(1.0f, 0.0f, instant, deactivate, includeChildren);
    }

    void Begin(float start, float end, bool instant, bool deactivate, bool includeChildren)
    {
        if (!init)
        {
            baseScale = transform.localScale;
            init = true;
        }
        from = start;
        to = end;
        deactivateWhenDone = deactivate;
        children = includeChildren;
        elapsed = instant ? duration : 0.0f;
        animating = true;
        Step();
    }

    void Step()
    {
        float t = duration > 0.0f ? Mathf.Clamp01(elapsed / duration) : 1.0f;
        float value = Mathf.Lerp(from, to, t);
        transform.localScale = baseScale * value;
        Utils.SetAlphaColor(gameObject, value, children);

        if (t >= 1.0f)
        {
            animating = false;
            if (deactivateWhenDone)
            {
                Utils.SetObjectActive(gameObject, false, children);
            }
        }
    }

    void Update()
    {
        if (!animating)
            return;
        elapsed += Time.deltaTime;
        Step();
    }
}
