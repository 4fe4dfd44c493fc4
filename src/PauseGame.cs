/*
 * Keeps GameState paused while this component is enabled, setting the flag again every frame, and
 * unpauses when the component is disabled.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
	private bool state = true;
	
	void OnEnable()
	{
		state = true;
		GameState.IsGamePaused = state;
	}
	
	void OnDisable()
	{
		state = false;
		GameState.IsGamePaused = state;
	}
	
	void Update()
	{
		GameState.IsGamePaused = state;
	}
}
