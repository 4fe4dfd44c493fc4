/*
 * Each frame, picks the title texture for the language reported by Localize and puts it on this
 * object's renderer material. The English texture is the fallback. LoadTitle only fills a language
 * slot that is still empty, so a texture assigned in the Inspector is kept, and an empty slot
 * takes the English texture on first use.
 */
using UnityEngine;

public class LocalizeTitle : MonoBehaviour {

	public Texture englishTitle = null;
	public Texture frenchTitle = null;
	public Texture spanishTitle = null;
	public Texture germanTitle = null;
	public Texture portugueseTitle = null;
	public Texture japaneseTitle = null;
	public Texture chineseTitle = null;
	public Texture italianTitle = null;
	public Texture swedishTitle = null;
	public Texture dutchTitle = null;

	// Update is called once per frame
	void Update()
	{
		// A language without a case here leaves the material's texture as it was. The null check
		// after the switch still covers an empty texture.
		switch (Localize.Instance.CurrentLanguage)
		{
		case Localize.SupportedLanguages.English:
			GetComponent<Renderer>().material.mainTexture = englishTitle;
			break;
		case Localize.SupportedLanguages.French:
			LoadTitle ("Title_FR", ref frenchTitle);
			GetComponent<Renderer>().material.mainTexture = frenchTitle;
			break;
		case Localize.SupportedLanguages.Spanish:
			LoadTitle ("Title_ES", ref spanishTitle);
			GetComponent<Renderer>().material.mainTexture = spanishTitle;
			break;
		case Localize.SupportedLanguages.German:
			LoadTitle ("Title_DE", ref germanTitle);
			GetComponent<Renderer>().material.mainTexture = germanTitle;
			break;
		case Localize.SupportedLanguages.Italian:
			LoadTitle ("Title_IT", ref italianTitle);
			GetComponent<Renderer>().material.mainTexture = italianTitle;
			break;
		case Localize.SupportedLanguages.Portuguese:
			LoadTitle("Title_PT", ref portugueseTitle);
			GetComponent<Renderer>().material.mainTexture = portugueseTitle;
			break;
		case Localize.SupportedLanguages.Swedish:
			LoadTitle("Title_SV", ref swedishTitle);
			GetComponent<Renderer>().material.mainTexture = swedishTitle;
			break;
		case Localize.SupportedLanguages.Dutch:
			LoadTitle("Title_NL", ref dutchTitle);
			GetComponent<Renderer>().material.mainTexture = dutchTitle;
			break;
		case Localize.SupportedLanguages.Chinese:
			LoadTitle ("Title_ZH", ref chineseTitle);
			GetComponent<Renderer>().material.mainTexture = chineseTitle;
			break;
		case Localize.SupportedLanguages.Japanese:
			LoadTitle ("Title_JA", ref japaneseTitle);
			GetComponent<Renderer>().material.mainTexture = japaneseTitle;
			break;
		}

		// Failsafe: Use English if this doesn't work for whatever reason
		if (GetComponent<Renderer>().material.mainTexture == null)
			GetComponent<Renderer>().material.mainTexture = englishTitle;
	}

	/// <summary>
	/// Writes englishTitle into the caller's field through ref, but only when that field is null,
	/// so the substitution persists for later frames. For example, with frenchTitle unset, the
	/// first French frame stores englishTitle in frenchTitle, and later frames return at once.
	/// </summary>
	public void LoadTitle(string name, ref Texture tex)
	{
		if (tex != null) return;
		tex = englishTitle;
	}
}
