/*
 * Push button that buys a full provisions refill through the store item named "provisions" and
 * advances the buy-provisions mission when the purchase succeeds. InitializeButtonState looks up
 * the item and each update refreshes its price. The action therefore relies on initialization
 * having run first.
 */
using UnityEngine;

public class ButtonBuyFullProvisions : PushButton
{
  StoreItem item;


  public LocalizeText text;
  public GameObject insufficientFundsPrefab;
  public DialogController dlg;

  public override void DoButtonAction()
  {
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    if (item.CanPurchaseItem)
    {
      item.NotifySuccessfulPurchase();
      Utils.Assert(!BRAVONORMissions.BuyProvisions.IsOnHold, "Buying provisions was on hold???? Removing.");
      BRAVONORMissions.BuyProvisions.IsOnHold = false;
      BRAVONORMissions.BuyProvisions.Incr();
      if (BRAVONORMissions.BuyProvisions.IsCompleted)
      {
        BRAVONORMissions.BuyProvisions.IsActive = false;
      }
      BRAVONORMissions.UpdateMissionList();
    }
    else
    {
      // Without enough funds it shows the insufficient-funds prefab and returns early, so the
      // dialog stays open and the base action is skipped.
      Utils.InstantiateAsChild(insufficientFundsPrefab, Vector3.back, GameState.Instance.GetParent());
      return;
    }
    if (dlg != null)
    {
      dlg.CloseDialog();
    }
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState()
  {
    item.GetPrice = GameState.Instance.CostToBuyFullProvisions;
    base.DoUpdateButtonState();
  }

  public override void InitializeButtonState()
  {
    item = Store.Instance.FindStoreItem("provisions");
    if (ApplicationState.IsPremium)
    {
      IsActive = item.CanPurchaseItem;
    }
    base.InitializeButtonState();
  }
}
