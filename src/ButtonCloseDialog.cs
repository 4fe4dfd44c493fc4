using UnityEngine;

public class ButtonCloseDialog : PushButton
{
  public DialogController controller;
  /// <summary>
  /// Called when the button has been pressed and released, and was originated from a mouse down
  /// event on the object to which the button is attached.
  /// </summary>
  public override void DoButtonAction()
  {
    controller.CloseDialog();
    GameState.IsGamePaused = false;
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.Normal);
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState()
  {
    // Treat the escape key as a press
    if (GuiManager.IsKeyPressed(KeyCode.Escape) || GuiManager.IsKeyPressed(KeyCode.Menu))
    {
      DoButtonAction();
    }
    base.DoUpdateButtonState();
  }
}
