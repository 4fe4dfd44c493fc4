/*
 * On press, continues the linked scoresheet, plays the button sound, then runs the base action.
 */
using UnityEngine;

public class ButtonContinue : PushButton
{
  public Scoresheet scoresheet;
  public override void DoButtonAction()
  {
    scoresheet.Continue();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
