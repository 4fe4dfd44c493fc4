using UnityEngine;

public class UpdateScoreWin : MonoBehaviour
{
	public bool best;
	public bool average = false;
		
	/// <summary>
	/// Starts as Undefined so the first Update always sees a language change and reformats.
	/// </summary>
	Localize.SupportedLanguages currentLanguage = Localize.SupportedLanguages.Undefined;
	
	// Use this for initialization
	void Start () {
		FormatString();
	}
	
	void FormatString()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		bool alwaysRefresh = false;
		// Race mode forces a reformat every frame, whether or not the language changed.
		if (GameState.Instance.PlayMode == GameState.GamePlayMode.Race)
		{
			alwaysRefresh = true;
		}
		
		//Check to see if the language changed, then update the score here to update the new position.
		if (Localize.Instance.CurrentLanguage != currentLanguage || alwaysRefresh)
		{
			FormatString();
			currentLanguage = Localize.Instance.CurrentLanguage;
		}
	}
}
