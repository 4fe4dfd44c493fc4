/*
 * Button for the unlimited provisions store item that closes all dialogs, can show a contact-store
 * notice, and starts the purchase. It stays inactive while the item is missing or cannot be
 * bought.
 */
using UnityEngine;

public class ButtonBuyUnlimited : PushButton
{
  BRAVONORStoreItem item;

  public GameObject notifyContactStorePrefab;

  public override void DoButtonAction()
  {
    DialogController.CloseAllDialogs();
    if (notifyContactStorePrefab)
    {
      Utils.InstantiateAsChild(notifyContactStorePrefab, Vector3.zero, GameState.Instance.GetParent());
    }
    item.PurchaseItem();
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState()
  {
    if (item != null)
    {
      IsActive = item.CanPurchaseItem;
    }
    base.DoUpdateButtonState();
  }

  public override void InitializeButtonState()
  {
    // The as cast gives null when the item is absent or is not a BRAVONORStoreItem.
    item = Store.Instance.FindStoreItem("unlimitedprovisions") as BRAVONORStoreItem;
    IsActive = (item != null);
    if (item != null)
    {
      IsActive = item.CanPurchaseItem;
    }
    base.InitializeButtonState();
  }
}
