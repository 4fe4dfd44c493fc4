/*
 * SetText sends the message to a child LocalizeText as a text ID with an empty context, and to a
 * child CCText only when there is no LocalizeText; Update counts age in scaled game time, so a
 * timeScale of 0 freezes both the rise and the countdown.
 */
using UnityEngine;

/** A reward message that shows its text, rises and goes away after lifeTime seconds. */
public class RewardText : MonoBehaviour
{
    public float lifeTime = 2.0f;
    public float riseSpeed = 1.0f;

    private float age = 0.0f;

    public void SetText(string text)
    {
        LocalizeText localizeText = GetComponentInChildren<LocalizeText>();
        if (localizeText != null)
        {
            localizeText.SetTextID(text, string.Empty);
            return;
        }

        CCText ccText = GetComponentInChildren<CCText>();
        if (ccText != null)
        {
            ccText.Text = text;
        }
    }

    void Update()
    {
        age += Time.deltaTime;
        transform.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
        if (age > lifeTime)
        {
            DestroyObject(gameObject);
        }
    }
}
