/*
 * Dismisses the open tutorial notification, if there is one. When the current tutorial's title is
 * "tutorialmulti" in any letter case, it also marks the show-coins tutorial complete.
 */
using System;
using UnityEngine;

public class ButtonCloseTutorial : PushButton
{
  public override void DoButtonAction()
  {
    TutorialNotification notif = UnityEngine.Object.FindObjectOfType(typeof(TutorialNotification)) as TutorialNotification;
    if (notif)
    {
      BRAVONORTutorials.BRAVONORTutorial tut = TutorialManager.Instance.GetCurrent() as BRAVONORTutorials.BRAVONORTutorial;
      if ( tut.title.ToLower() == "tutorialmulti" )
      {
        BRAVONORTutorials.Instance.tutorialShowCoins.IsCompleted = true;
      }

      notif.DismissNotification();
    }
    base.DoButtonAction();
  }
}
