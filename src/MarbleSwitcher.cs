/*
 * Swaps the marble set for a theme: SetMarbleTheme destroys the copy it spawned before and spawns
 * a fresh marbleSwitcherObject at this object's origin. It then gives the theme to the
 * MarbleThemePicker components found in the scene and records it for GetCurrentTheme.
 */
using UnityEngine;

public class MarbleSwitcher : MonoBehaviour
{
	public GameObject marbleSwitcherObject = null;
    private GameObject currentMarbles = null;
	public GameState.ThemeMarbles currentTheme;
	
	// Use this for initialization
	void Start()
	{
	}

	public void SetMarbleTheme(GameState.ThemeMarbles newTheme)
	{
        if (currentMarbles)
            Object.DestroyObject(currentMarbles);

        currentMarbles = Instantiate(marbleSwitcherObject) as GameObject;
        currentMarbles.transform.parent = gameObject.transform;
        currentMarbles.transform.localPosition = Vector3.zero;

		MarbleThemePicker[] pickers = (MarbleThemePicker[]) FindObjectsOfType(typeof(MarbleThemePicker));
		foreach (MarbleThemePicker picker in pickers)
		{
			picker.theme = newTheme;
		}

		currentTheme = newTheme;
	}

	public GameState.ThemeMarbles GetCurrentTheme()
	{
		return currentTheme;
	}
}
