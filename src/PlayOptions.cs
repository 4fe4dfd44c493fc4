/*
 * Opens an options panel under optionsParent, using the mobile prefab on mobile devices and the
 * regular prefab elsewhere; an unassigned prefab makes the press only play the sound.
 */
using UnityEngine;

public class PlayOptions : PushButton
{
	public GameObject optionsPrefab;
	
	public GameObject mobileOptionsPrefab;
	
	public GameObject optionsParent;
	
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);
		
		if( Utils.IsMobileDevice )
		{
			if(mobileOptionsPrefab)
				Utils.InstantiateAsChild(mobileOptionsPrefab, Vector3.zero, optionsParent, false);
		}
		else
		{
			if(optionsPrefab)
				Utils.InstantiateAsChild(optionsPrefab, Vector3.zero, optionsParent, false);
		}
		
		base.DoButtonAction();
	}
	
	public override void DoUpdateButtonState ()
	{
		// The Menu key runs the same action as a press, including the sound and the base action.
		if( GuiManager.IsKeyPressed( KeyCode.Menu ))
		{
			DoButtonAction();
		}
		
		base.DoUpdateButtonState ();
	}
}
