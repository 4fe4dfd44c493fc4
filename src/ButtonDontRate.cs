/*
 * Sets the app-rated flag to true and closes every open dialog.
 */
using UnityEngine;

public class ButtonDontRate : PushButton
{
  public override void DoButtonAction()
  {
    GameState.Instance.IsAppRated = true;
    DialogController.CloseAllDialogs();
    base.DoButtonAction();
  }
}
