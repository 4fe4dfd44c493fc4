/*
 * Opens the redeem prefab through the center dialog controller when one exists, or as a plain
 * instance otherwise.
 */
using UnityEngine;

public class RedeemButton : PushButton
{
	public GameObject redeemPrefab;

	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);
		
		
		if(CenterDialogController.Instance != null)
			CenterDialogController.Instance.Instantiate(redeemPrefab);
		else
			Instantiate(redeemPrefab);
		
		base.DoButtonAction();
	}
	
	public override void InitializeButtonState()
	{
		base.InitializeButtonState();
	}
}
