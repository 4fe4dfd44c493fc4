/*
 * Shows the localized name of the current puzzle in Journey mode only. The border widens from 2 to
 * 8.6 as the name nears 16 characters, so a name of 8 characters gives 5.3.
 */
using UnityEngine;

public class ShowPuzzleName : MonoBehaviour
{
	public CCText text = null;
	public NineGridBox border = null;
	
	void Start()
	{
		gameObject.SetActive(GameState.Instance.PlayMode == GameState.GamePlayMode.Journey);
		Update ();
	}
	
	void Update()
	{
		string nameStr = Localize.GetString(GameDB.Instance.CurrentPuzzleName, null);
		text.Text = nameStr;
		
		// Stretch the border if the name is long
		border.Width = Mathf.Lerp(2.0f, 8.6f, Mathf.Clamp01(nameStr.Length / 16.0f));
	}
}
