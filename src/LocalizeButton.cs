/*
 * Keeps a button's child label in the current language. Each LateUpdate compares the language with
 * the last one applied; on a change it passes the text and context IDs to a LocalizeText among the
 * children. If there is none, it adds one to the child TextMesh's object. SetTextID clears the
 * remembered language so new IDs are applied at once.
 */
using UnityEngine;

using LANNEVEX;

public class LocalizeButton : MonoBehaviour 
{
    public string textID = string.Empty;
    public string contextID = string.Empty;
	/// <summary>
	/// Starting at Undefined makes the first check apply the text unless the current language is
	/// itself Undefined.
	/// </summary>
	private Localize.SupportedLanguages current = Localize.SupportedLanguages.Undefined;	// last known language
	public bool normalizePosition = true;

	// Use this for initialization
	void Start() 
	{
	}

    public void SetTextID(string ID, string cID) {
        textID = ID;
        contextID = cID;
        current = Localize.SupportedLanguages.Undefined;
        UpdateText();
    }
	
    void UpdateText()
    {
		// Check also on awake because .current defaults to undefined, and we won't have it
		if (Localize.Instance.CurrentLanguage != current)
		{
			LocalizeText localizeText = (LocalizeText) GetComponentInChildren(typeof(LocalizeText));
			if (localizeText == null)
            {
                TextMesh text = (TextMesh)GetComponentInChildren(typeof(TextMesh));
                if (!text)
                {
                    return;
                }
				// Runs only when a LocalizeText is being added here, so labels that already have
				// one keep their placement.
				if (normalizePosition)
				{
					text.gameObject.transform.localScale = new Vector3(0.001450f, 0.005500f, 1.0f);
					text.gameObject.transform.localPosition = new Vector3(-0.002300f, -0.002800f, -1.000000f);
				}
				
				localizeText = (LocalizeText) text.gameObject.AddComponent(typeof(LocalizeText));
			}
			if (localizeText != null)
			{
				localizeText.SetTextID(textID, contextID);
			}
            else
            {
                TextMesh text = (TextMesh)GetComponentInChildren(typeof(TextMesh));
                text.text = Localize.GetString(textID, null);
                if (text.text == string.Empty)
                    text.text = textID;
            }
			// Reached only after the text is handed on; the early return above leaves it
			// unchanged, so the next frame tries again.
			current = Localize.Instance.CurrentLanguage;
		}
	}

	void LateUpdate()
	{
		UpdateText();
	}
}
