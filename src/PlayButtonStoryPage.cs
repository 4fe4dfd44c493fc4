using UnityEngine;

public class PlayButtonStoryPage : PushButton
{
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);
		
		//mark not to show intro page again and do actual level loading
		GameDB.Instance.ShowFirstStoryPage = false;
		LevelLoader.LoadMap1();
		
		base.DoButtonAction();
	}
	
	public override void DoUpdateButtonState ()
	{
		if( GuiManager.IsKeyPressed( KeyCode.Menu ) || GuiManager.IsKeyPressed( KeyCode.Escape ))
		{
			LevelLoader.LoadMainMenu();			
		}
		
		base.DoUpdateButtonState ();
	}
}
