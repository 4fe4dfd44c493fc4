using UnityEngine;

public class MarbleThemePicker : MonoBehaviour
{
	public GameState.ThemeMarbles theme;

	private Texture currentTexture;

	// Use this for initialization
	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
