/*
 * Button with two roles, chosen by whether provisions are held. With provisions it closes all
 * dialogs and starts play, loading the freestyle level or the selected map level. Without them it
 * buys provisions through the store item and advances the buy-provisions mission. Initialization
 * finds the item. Updates then either keep its price current or switch the label to Play.
 */
using UnityEngine;

public class ButtonBuyProvisions : PushButton
{
  StoreItem item;


  public LocalizeText text;
  public GameObject insufficientFundsPrefab;
  public override void DoButtonAction()
  {
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1f, AudioManager.AudioPriority.High);
    if (GameState.Instance.HasProvisions)
    {
      DialogController.CloseAllDialogs();
      if (GameDB.Instance.IsFreeStylePlay)
      {
        LevelLoader.LoadGameLevel();
      }
      else
      {
        MapSelector.Instance.LoadSelectedLevel();
      }
    }
    else
    {
      // A failed purchase shows the insufficient-funds prefab and returns before the base action.
      if (!item.CanPurchaseItem)
      {
        Utils.InstantiateAsChild(insufficientFundsPrefab, Vector3.back, GameState.Instance.GetParent());
        return;
      }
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
    base.DoButtonAction();
  }
  
  public override void DoUpdateButtonState()
  {
    if (!GameState.Instance.HasProvisions)
    {
      item.GetPrice = GameState.Instance.CostToBuyProvisions;
    }
    else
    {
      // Forced active because playing needs no purchase, even when premium initialization disabled
      // it.
      IsActive = true;
      text.SetTextID("Play");
    }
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
