/*
 * Starts Journey mode and opens the first story page if it is still flagged to show, otherwise the
 * first map.
 */
using UnityEngine;

public class PlayButton : PushButton
{
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);

		GameState.Instance.PlayMode = GameState.GamePlayMode.Journey;

		if (GameDB.Instance.ShowFirstStoryPage)
		{
			LevelLoader.LoadFirstStoryPage();
		}
		else
		{
			LevelLoader.LoadMap1();
		}
		
		base.DoButtonAction();
	}
}
