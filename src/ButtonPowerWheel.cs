/*
 * Spends a charged power wheel: for each charge, counted after UsePowerWheel, it zaps one ball,
 * drawing a pulse from the wheel to the ball and freeing the ball after zapFlightTime. It stops
 * early when no ball is left and then zeroes the charges.
 */
using UnityEngine;

public class ButtonPowerWheel : PushButton
{
  public float zapFlightTime = 1.0f;
  public override void DoButtonAction()
  {
    // An uncharged press does nothing, not even the sound or the base action.
    if (!LevelState.Instance.IsPowerWheelCharged)
      return;

    LevelState.Instance.UsePowerWheel();
    for (int i = 0; i < LevelState.Instance.PowerWheelCharges; i++)
    {
      BallDescriptor ball = DropController.Instance.GetPowerWheelZapBall();
      if (ball == null)
        break;
      EffectRenderer.Instance.AddPulseEffect(EffectRenderer.PulseEffect.PowerWheelZap,
        PowerArea.Instance.PowerWheelPosition, BallRenderer.Instance.BallWorldPosition(ball));
      LevelState.Instance.DelayFreeBall(ball, zapFlightTime);
    }
    LevelState.Instance.PowerWheelCharges = 0;
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
