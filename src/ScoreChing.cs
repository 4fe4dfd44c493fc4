using UnityEngine;

/** The floating score of a match or a lost marble: shows the points, rises and goes away after lifeTime seconds. */
public class ScoreChing : MonoBehaviour
{
    public float lifeTime = 1.0f;
    public float riseSpeed = 1.0f;

    private float age = 0.0f;

    /** Shows score times multiplier; a negative ching (a penalty) always shows as a loss. */
    public void SetScore(int score, int multiplier, bool negative = true)
    {
        int points = score * multiplier;
        if (negative && points > 0)
        {
            points = -points;
        }

        LocalizeText localizeText = GetComponentInChildren<LocalizeText>();
        if (localizeText != null)
        {
            localizeText.SetTextID(points.ToString(), string.Empty);
            return;
        }

        CCText text = GetComponentInChildren<CCText>();
        if (text != null)
        {
            text.Text = points.ToString();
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
