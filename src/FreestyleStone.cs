/*
 * Button holding a difficulty index set on the object; a press plays a quieter, Normal-priority
 * sound and runs the base action, and demo builds remove the button at initialization.
 */
using UnityEngine;

public class FreestyleStone : PushButton
{
	public int difficultyIndex;
	
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.Normal);
		
		
		base.DoButtonAction();
	}
	
	
	public override void InitializeButtonState()
	{
		if(ApplicationState.IsDemoBuild)
		{
			GameObject.DestroyObject(gameObject);
		}
		
		base.InitializeButtonState();
	}
}
