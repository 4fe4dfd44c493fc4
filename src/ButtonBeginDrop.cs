using System;
using UnityEngine;

public class ButtonBeginDrop : PushButton
{
  public GameObject dismissObject;
  public override void DoButtonAction()
  {
    // Kill the notification
    UnityEngine.Object.DestroyObject(dismissObject);

    // Reset the jars
    JarRestore.Instance.Reset();

    // tell all of the pending emitters to start dropping
    BallEmitter[] emitters = (BallEmitter[])UnityEngine.Object.FindObjectsOfType(typeof(BallEmitter));
    foreach (BallEmitter emitter in emitters)
    {
      emitter.StartDropping();
    }
    GuiManager.Instance.SetModalOwner(null);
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
