using UnityEngine;

/** The tooltip popup: shows the localised text of the object under the pointer. */
public class Tooltip : MonoBehaviour
{
    public LocalizeText text;

    public void SetText(string textID, string context)
    {
        if (text == null)
        {
            text = GetComponentInChildren<LocalizeText>();
        }
        if (text != null)
        {
            text.SetTextID(textID, context);
        }
    }
}
