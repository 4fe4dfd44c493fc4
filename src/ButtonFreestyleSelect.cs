/*
 * Toggle button that sets either a difficulty or a play mode on GameState and shows as clicked
 * while that setting is current. None and Journey act as unset markers, so a button left with both
 * defaults changes nothing and never shows clicked.
 */
using UnityEngine;

public class ButtonFreestyleSelect : StateButton
{
  public GameState.PlayDifficulty difficulty = GameState.PlayDifficulty.None;
  public GameState.GamePlayMode playMode = GameState.GamePlayMode.Journey;

  public override void  DoButtonAction()
  {
    if (difficulty != GameState.PlayDifficulty.None)
    {
      GameState.Instance.SetDifficulty(difficulty);
    }
    if (playMode != GameState.GamePlayMode.Journey)
    {
      GameState.Instance.PlayMode = playMode;
    }
  }

  public override void InitializeButtonState()
  {
    // Cleared first so the button shows clicked only when one of its configured values matches the
    // current state. For example, Hard set here while the game is on Hard gives true.
    ClickState = false;
    if (difficulty != GameState.PlayDifficulty.None && difficulty == GameState.Instance.GetDifficulty())
    {
      ClickState = true;
    }
    if (playMode != GameState.GamePlayMode.Journey && playMode == GameState.Instance.PlayMode)
    {
      ClickState = true;
    }
    base.InitializeButtonState();
  }
  
  public override void DoUpdateButtonState()
  {
    // Recomputed every update so the clicked look follows changes made by other buttons.
    ClickState = false;
    if (difficulty != GameState.PlayDifficulty.None && difficulty == GameState.Instance.GetDifficulty())
    {
      ClickState = true;
    }
    if (playMode != GameState.GamePlayMode.Journey && playMode == GameState.Instance.PlayMode)
    {
      ClickState = true;
    }
    base.DoUpdateButtonState();
  }
}
