/*
 * On press, swaps the marbles through the drop controller, plays the button sound, then runs the
 * base action.
 */
using UnityEngine;

public class ButtonSwapMarbles : PushButton
{
  public override void DoButtonAction()
  {
    DropController.Instance.SwapMarbles();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
