using UnityEngine;

public class ButtonPowerWheel : PushButton
{
  public override void DoButtonAction()
  {
    LevelState.Instance.UsePowerWheel();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
