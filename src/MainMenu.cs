using UnityEngine;

using LANNEVEX;

public class MainMenu : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Store.Instance.ValidateStore();

		// Fix achievements
		BRAVONORAchievements.VerifyPuzzleStates();

		if (BRAVONORStats.GamesPlayed > 0)
		{
			Advertising.Instance.HideAds();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
#if (UNITY_IPHONE || UNITY_ANDROID || UNITY_BLACKBERRY)
		if (Application.platform == RuntimePlatform.Android && GuiManager.IsKeyPressed(KeyCode.Escape))
   			Application.Quit();
#endif
	}
}
