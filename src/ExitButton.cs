/*
 * Quit button that plays the press sound and asks the application to quit; at initialization it
 * destroys its own object on mobile and web devices.
 */
using UnityEngine;

public class ExitButton : PushButton
{
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);
		
		Application.Quit();
		
		base.DoButtonAction();
	}

	public override void InitializeButtonState()
	{
		if( Utils.IsMobileDevice || Utils.IsWebDevice )
			GameObject.DestroyObject(gameObject);
			
		if(Utils.IsWebDevice)
			GameObject.DestroyObject(gameObject);
			
		base.InitializeButtonState();
	}
}
