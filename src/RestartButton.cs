/*
 * Restarts the current level when pressed, after first closing all dialogs. While a game is
 * running and not over, it instead opens a confirm-exit dialog set to restart and returns without
 * restarting.
 */
using UnityEngine;

public class RestartButton : PushButton 
{
	public GameObject confirmExitPrefab;
	
	public override void DoButtonAction()
	{ 
		DialogController.CloseAllDialogs();
		
		if (confirmExitPrefab && DropController.Instance != null && !DropController.Instance.IsGameOver() && DropController.Instance.IsGameRunning)
		{
			GameObject prefab = Utils.InstantiateAsChild(confirmExitPrefab, Vector3.zero, GameState.Instance.GetParent(), false);		
			DropController.Instance.CurrentInGameMenu = prefab;
			if (prefab)
			{
				ConfirmExit exit = prefab.GetComponent<ConfirmExit>();

				if (exit != null)
				{
					exit.SetExitButton(ConfirmExit.State.Restart);
					return;
				}
			}
		}

		if (LevelState.Instance)
		{
			// The game is ended before the scene is reloaded.
			LevelState.Instance.EndTheGame(false);
		}

		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress);

		// Reloads the current scene by its index.
		Application.LoadLevel(Application.loadedLevel);

		base.DoButtonAction();
	}
}
