/*
 * Destroys the given dialog and spawns the finish-puzzle prefab at z = -55 under the game center
 * object as the current in-game menu. It then plays a sound.
 */
using UnityEngine;

public class ButtonFinishPuzzle : PushButton
{
  public GameObject finishPuzzlePrefab;
  public GameObject destroyDialog;
  public override void DoButtonAction()
  {
    Utils.DestroyObject(ref destroyDialog);

    DropController.Instance.CurrentInGameMenu = Utils.InstantiateAsChild(finishPuzzlePrefab, Vector3.back * 55, DropController.Instance.gameCenterObject);

    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ShowColoredPuzzle, 1f, AudioManager.AudioPriority.High);
    base.DoButtonAction();
  }
}
