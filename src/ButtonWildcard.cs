/*
 * Sells the wildcard from the store: state updates find the item and tie the button's activity to
 * it, and a press selects the wildcard before paying for it.
 */
using UnityEngine;

public class ButtonWildcard : PushButton
{
  StoreItem item;

  public override void DoButtonAction()
  {
    if (item != null && item.CanPurchaseItem)
    {
      DropController.Instance.SelectWildcard();
      item.PurchaseItem();
      GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    }
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState()
  {
    if (item == null)
    {
      // Tried again on every update until the store returns the item.
      item = Store.Instance.FindStoreItem(BRAVONORStoreItem.c_Wildcard);
    }
    if (item != null)
    {
      IsActive = item.CanPurchaseItem && DropController.Instance.IsOkToStartGame;
    }
    base.DoUpdateButtonState();
  }
}
