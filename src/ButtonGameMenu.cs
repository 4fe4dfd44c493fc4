/*
 * Opens the in-game menu through DropController when one exists, and otherwise spawns the fallback
 * prefab. The Menu or Escape key also opens it, unless the game cannot start yet or a dialog is
 * open.
 */
using UnityEngine;

public class ButtonGameMenu : PushButton
{
  public GameObject Prefab;
  public override void DoButtonAction()
  {
    if (DropController.Instance != null)
      DropController.Instance.LoadInGameMenu();
    else
      Utils.InstantiateAsChild(Prefab, Vector3.zero, GameState.Instance.GetParent());
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }


  public override void DoUpdateButtonState()
  {
    // Treat the escape key as a press
    if (GuiManager.IsKeyPressed(KeyCode.Menu) || GuiManager.IsKeyPressed(KeyCode.Escape))
    {
      // These early returns also skip the base state update for that frame.
      if ( DropController.Instance != null && !DropController.Instance.IsOkToStartGame )
        return;
      if ( DialogController.IsADialogOpen )
        return;

      DoButtonAction();
    }
    base.DoUpdateButtonState();
  }
}
