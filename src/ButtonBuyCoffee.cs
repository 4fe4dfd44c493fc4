/*
 * Push button that spawns one of two prefabs under the game state's parent, chosen by the
 * provisions total. It removes itself when provisions are unlimited or in-app purchasing is
 * supported.
 */
using UnityEngine;

public class ButtonBuyCoffee : PushButton
{
  public GameObject buyPrefab;
  public GameObject buyNoPrefab;
  public override void DoButtonAction()
  {
    // A total of 94 or less gets buyPrefab, and 95 or more gets buyNoPrefab.
    if (GameState.Instance.TotalProvisions < 95)
    {
      Utils.InstantiateAsChild(buyPrefab, Vector3.zero, GameState.Instance.GetParent());
    }
    else
    {
      Utils.InstantiateAsChild(buyNoPrefab, Vector3.zero, GameState.Instance.GetParent());
    }
    base.DoButtonAction();
  }

  public override void InitializeButtonState()
  {
    if (GameState.Instance.HasUnlimitedProvisions || Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing))
      DestroyObject(this.gameObject);
      
    base.InitializeButtonState();
  }
  public override void DoUpdateButtonState()
  {
    if (GameState.Instance.HasUnlimitedProvisions)
    {
      DestroyObject(this.gameObject);
    }
    base.DoUpdateButtonState();
  }

}
