/*
 * Hourglass power-up button. Each press with stock spends one hourglass, adds the level's boost to
 * the game duration and raises the time shifter count. Each update recomputes whether the button
 * can be used and refreshes the counter text when the stock changes.
 */
using UnityEngine;

public class ButtonHourglass : PushButton
{
  /// color and transparency of background color when you have no hourglasses
  public GameObject backgroundObj;
  public GameObject counterObj;
  public Material hourglassDisable;
  /// <summary>
  /// The last hourglass count shown, so the counter text is rebuilt only when the stock changes.
  /// </summary>
  private int numHourglass;

  public override void DoButtonAction()
  {
    if (GameState.PowerupHourglass > 0)
    {
      GameState.PowerupHourglass--;
      LevelState.Instance.GameDuration += LevelState.Instance.HourglassTimeBoost;
      GameAudio.PlaySoundEffect(GameAudio.SoundEffect.UseHourglass, 1f, AudioManager.AudioPriority.High);
      TimeShifter.Instance.Count++;  
      Utils.Log("Adding: "  + LevelState.Instance.HourglassTimeBoost + " seconds");   
    }
    base.DoButtonAction();
  }


  /// Called to update the state of the button
  public override void  DoUpdateButtonState()
  {
    // Usable only while stock remains, the game is not over, and more than one second has passed
    // since the level loaded.
    IsActive = GameState.PowerupHourglass > 0 && !DropController.Instance.IsGameOver() && Time.timeSinceLevelLoad>1;
      
    // In freestyle play without in-app purchasing the button stays disabled.
    if ( GameDB.Instance.IsFreeStylePlay && !Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing) )
    {
      IsActive = false;
    }
    if ( ApplicationState.IsFreeToPlay && GameState.IsUnlimitedTime.Value )
    {
      IsActive = true;
      InactiveMaterial = hourglassDisable;
      IsActive = false;
    }

    if (GameState.PowerupHourglass != numHourglass)
    {
      counterObj.GetComponent<LocalizeText>().RebuildText();
      numHourglass = GameState.PowerupHourglass;
    }

    // Pins the button at z = -10 every frame while keeping its local x and y.
    Vector3 localpos = gameObject.transform.localPosition;
    localpos.z = -10.0f;
    gameObject.transform.localPosition = localpos;
    base.DoUpdateButtonState();
  }

  public override void InitializeButtonState()
  {
    DestroyObject(gameObject);

    base.InitializeButtonState();
  }

}
