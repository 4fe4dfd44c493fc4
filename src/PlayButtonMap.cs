using UnityEngine;

/// <summary>
/// Map screen play button. It loads the selected level when the player has provisions. Otherwise it
/// opens a provisions dialog, preferring the video version when ads support videos and a video
/// prefab is assigned, and falling back to buyProvisionsPrefab.
/// </summary>
public class PlayButtonMap : PushButton
{
	public GameObject buyProvisionsPrefab;
	public GameObject buyProvisionsVideo;

	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);

		if (GameState.Instance.HasProvisions)
		{
			MapSelector.Instance.LoadSelectedLevel();
		}
		else
		{
			bool useVideoInterstitial = LANNEVEX.Advertising.Instance.CanSupportFeature(LANNEVEX.Advertising.Feature.Videos);
			if (useVideoInterstitial && LANNEVEX.Advertising.Instance.CanSupportFeature(LANNEVEX.Advertising.Feature.Videos) && buyProvisionsVideo != null)
			{
				MapSelector.Instance.ShowProvisionsDialog(buyProvisionsVideo);
			}
			else
			{
				MapSelector.Instance.ShowProvisionsDialog(buyProvisionsPrefab);
			}
		}
		
		base.DoButtonAction();
	}
	
	public override void DoUpdateButtonState ()
	{
		// Disabled while the map shows an upsell image; MaterialChange runs on each update so the
		// look follows Active.
		Active = !MapSelector.Instance.IsUpsellImage;
		
		MaterialChange();
		
		base.DoUpdateButtonState ();
	}
}
