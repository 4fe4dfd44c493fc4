/*
 * On press, hands this button's object to the map selector, plays the button sound, then runs the
 * base action.
 */
using UnityEngine;

public class ButtonMapPage : PushButton
{
  public override void DoButtonAction()
  {
    MapSelector.Instance.PressMapButton(gameObject);
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
