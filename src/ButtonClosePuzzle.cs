using UnityEngine;

public class ButtonClosePuzzle : PushButton
{
  /// <summary>
  /// Called when the button has been pressed and released, and was originated from a mouse down
  /// event on the object to which the button is attached.
  /// </summary>
  public override void DoButtonAction()
  {
    DialogController.CloseAllDialogs();
    if (PuzzleMgr.Instance != null && PuzzleMgr.Instance.IsReturnToMap)
    {
      LevelLoader.LoadMap1();
    }
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.Normal);
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState()
  {
    // Treat the escape key as a press
    if (GuiManager.IsKeyPressed(KeyCode.Escape))
    {
      DoButtonAction();
    }
    base.DoUpdateButtonState();
  }
}
