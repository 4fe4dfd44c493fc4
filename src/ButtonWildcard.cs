using UnityEngine;

public class ButtonWildcard : PushButton
{
  public override void DoButtonAction()
  {
    DropController.Instance.SelectWildcard();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
