/*
 * Quick-play button for Elimination mode. It sets the play mode and Easy difficulty on
 * initialization, and on press maps the current difficulty to a freestyle play index. It then
 * either loads the game level or shows a provisions prefab under GameState's parent.
 */
using UnityEngine;

public class PlayQuickButton : PushButton
{
	
	public GameObject buyProvisionsPrefab;
	
	
	public override void InitializeButtonState()
	{
		// Runs at each initialization, so any earlier difficulty choice is reset to Easy when this
		// button initializes.
		GameState.Instance.PlayMode = GameState.GamePlayMode.Elimination;
		GameState.Instance.SetDifficulty(GameState.PlayDifficulty.Easy);
		
		base.InitializeButtonState();
	}
	
	public override void DoButtonAction()
	{
		DialogController.CloseAllDialogs();
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);

		// Easy maps to 0, Medium to 1 and Hard to 2; any other difficulty leaves the freestyle
		// play setting as it was.
		if (GameState.Instance.GetDifficulty() == GameState.PlayDifficulty.Easy)
		{
			GameDB.Instance.SetFreestylePlay(0);
		}
		else if (GameState.Instance.GetDifficulty() == GameState.PlayDifficulty.Medium)
		{
			GameDB.Instance.SetFreestylePlay(1);
		}
		else if (GameState.Instance.GetDifficulty() == GameState.PlayDifficulty.Hard)
		{
			GameDB.Instance.SetFreestylePlay(2);
		}
			
	
		if (GameState.Instance.HasProvisions)
		{
			LevelLoader.LoadGameLevel();
		}
		else
		{
			Utils.InstantiateAsChild(buyProvisionsPrefab, Vector3.zero, GameState.Instance.GetParent());
		}
		
		base.DoButtonAction();
	}
	
	public override void DoUpdateButtonState ()
	{
		base.DoUpdateButtonState ();
	}
}
