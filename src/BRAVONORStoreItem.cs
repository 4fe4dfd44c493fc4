/*
 * Extends the store's item type with game-specific product IDs, a display material and
 * availability rules taken from live game state. IsActive, IsVisible and CanPurchaseItem are
 * worked out again on each read from the premium, unlimited-time, provisions and advertising
 * flags, and fall back to the base class otherwise. The purchase callbacks unpause the game, apply
 * each product's effect to GameState, LevelState or the missions, then call the base
 * implementation. Restores replay the successful-purchase path.
 */
using UnityEngine;
using System;


public class BRAVONORStoreItem : StoreItem
{
	/// <summary>
	/// The purchase and chargeback switches compare these IDs against ProductID.ToLower(), so they
	/// must stay lowercase to be matched.
	/// </summary>
	public const string c_BombProductID = "bomb";
	public const string c_FireProductID = "fire";
	public const string c_HourglassProductID = "hourglass";
	public const string c_LightningProductID = "lightning";
	public const string c_PowerwheelProductID = "powerwheel";
	
	public const string c_UnlockGame = "unlock";
	public const string c_Buy1000 = "1000coins";
	public const string c_Buy15000 = "15000coins";
	public const string c_Buy5000 = "5000coins";
	public const string c_Buy10000 = "10000coins";
	public const string c_Buy25000 = "25000coins";
	public const string c_ToggleGod = "godmode";
	public const string c_UnlimitedTime = "unlimitedtime";
	public const string c_UnlimitedProvisions = "unlimitedprovisions";
	public const string c_Promotion = "promotion";
    public const string c_Wildcard = "wildcard";
	public const string c_provisions = "provisions";
    public const string c_skipMission1 = "skip1";
    public const string c_skipMission2 = "skip2";
    public const string c_skipMission3 = "skip3";
	public const string c_watchMovie = "video";

	public Material image;
	private static System.Collections.Generic.Dictionary<string, int> productCounts;

	/// <summary>
	/// The base receives true as its final argument. The material is stored here and exposed
	/// read-only through Image.
	/// </summary>
	public BRAVONORStoreItem( int tab, string productID, Material m, string title, string description, string priceString, float price, int quantity, StoreItem.CurrencyType currency, bool active) : base(tab, productID, title, description, priceString, price, quantity, currency, active, true)
	{
		image = m;
	}

	public Material Image
	{
		get
		{
			return image;
		}
	}

	public override bool IsActive
	{
		get
		{
			// For the unlock and unlimited-time items, the active state mirrors whether the
			// feature is already owned rather than the stored base value.
			if (ProductID == BRAVONORStoreItem.c_UnlockGame)
			{
				return GameState.IsPremium.Value;
			}

			if (ProductID == BRAVONORStoreItem.c_UnlimitedTime)
			{
				return GameState.IsUnlimitedTime.Value;
			}

			// The video item is forced active while an ad video is ready. Otherwise the base value
			// decides.
			if (ProductID == c_watchMovie)
			{
				if (SCGCL.Advertising.Instance != null)
				{
					if ( SCGCL.Advertising.Instance.CanSupportFeature(SCGCL.Advertising.Feature.HasVideoReady ) )
						return true;
				}
			}
			return base.IsActive;
		}
		set
		{
			base.IsActive = value;
		}
	}

	public override bool IsVisible
	{
		get
		{
			// One-time products that are already owned are hidden. The hourglass also disappears
			// once unlimited time is owned, and the power wheel needs a live DropController.
			if((ProductID == BRAVONORStoreItem.c_UnlockGame) )
			{
				if( GameState.IsPremium.Value )
					return false;
			}

			if (ProductID == BRAVONORStoreItem.c_UnlimitedTime)
			{
				if (GameState.IsUnlimitedTime.Value)
					return false;
			}
			else if (ProductID == BRAVONORStoreItem.c_HourglassProductID)
			{
				if (GameState.IsUnlimitedTime.Value)
					return false;
			}
			else if (ProductID == BRAVONORStoreItem.c_PowerwheelProductID)
			{
				if( DropController.Instance == null )
					return false;
			}

			else if (ProductID == c_UnlimitedProvisions)
			{
				if (GameState.Instance.HasUnlimitedProvisions)
					return false;
			}
			else if (ProductID == BRAVONORStoreItem.c_watchMovie)
			{

				// The video offer needs an advertising instance that supports videos at all.
				// Whether a video is ready is checked separately in IsActive and CanPurchaseItem.
				if (SCGCL.Advertising.Instance != null)
				{
					if (!SCGCL.Advertising.Instance.CanSupportFeature(SCGCL.Advertising.Feature.Videos))
						return false;
				}
				else 
				{
					return false;
				}
			}
			else if (ProductID == c_ToggleGod)
			{
				// The god-mode toggle only appears in pre-release builds.
				if (!ApplicationState.IsPreRelease)
					return false;
			}

			// The 15000-coin pack is always hidden, though a purchase of it is still handled in
			// NotifySuccessfulPurchase.
			switch(ProductID)
			{
			case BRAVONORStoreItem.c_Buy15000:
				return false;
			}

			return base.IsVisible;
		}
	}

	public override bool CanPurchaseItem
	{
		get
		{

			// The price is truncated before the comparison, so a price of 99.9 needs only 99
			// coins. Real-money items skip this check.
			if( Currency == StoreItem.CurrencyType.InGameCurrency && GameState.Coins < (int)GetPrice)
			{
				return false;
			}
			// A ready video overrides the base check, but only after the coin check above has
			// passed.
			if( ProductID == BRAVONORStoreItem.c_watchMovie)
			{
				if (SCGCL.Advertising.Instance != null)
				{
					if (SCGCL.Advertising.Instance.CanSupportFeature(SCGCL.Advertising.Feature.HasVideoReady))
						return true;
				}
			}
			return base.CanPurchaseItem;
		}
	}

	public override void NotifyRestoreItem()
	{
		// Restoring reruns the full purchase path, so its grants and any in-game coin deduction
		// apply again.
		GameState.IsGamePaused = false;

		NotifySuccessfulPurchase();

		base.NotifyRestoreItem();
	}

	public override void NotifyChargeback()
	{
		Debug.Log("Chargeback found on: " + ProductID);
		// Only unlimited provisions is revoked on chargeback. Other products are just logged
		// before the base call.
		switch(ProductID.ToLower())
		{
		case c_UnlimitedProvisions:
			{
				GameState.Instance.HasUnlimitedProvisions = false;
				// The game shows its own dialog only when the store cannot display the failure
				// itself.
				if (!Store.Instance.CanSupportFeature(Store.Capabilities.DisplayPurchaseFailure))
				{
					GameState.Instance.NotificationDialog("PurchaseCancelled", 
			                                                      "Purchase refunded", 
			                                                      GetParent());
				}
				break;
			}
		}
		base.NotifyChargeback();

	}

	public override void NotifySuccessfulPurchase()
	{
		// Every purchase outcome clears the pause flag before any effect is applied.
		GameState.IsGamePaused = false;

		switch(ProductID.ToLower())
		{
		case BRAVONORStoreItem.c_BombProductID:
		{
			GameState.PowerupBombs++;
			// Powerup counts live in GameState. When a level is running, its powerup snapshot is
			// retaken after the count changes.
			if( LevelState.Instance )
			{
				LevelState.Instance.SnapshotPowerups();
			}
		}
		break;
		case BRAVONORStoreItem.c_PowerwheelProductID:
		{
			// Power wheel charges go straight to the current level, four per purchase.
			LevelState.Instance.PowerWheelCharges += 4;
			break;
		}
			
		case BRAVONORStoreItem.c_LightningProductID:
		{
			GameState.PowerupLightning++;
			if( LevelState.Instance )
			{
				LevelState.Instance.SnapshotPowerups();
			}
		}
		break;
		case BRAVONORStoreItem.c_watchMovie:
			{
				// No coins are granted here. This only sets the flag and starts the video.
				GameState.Instance.IsVideoForCoins = true;
				SCGCL.Advertising.Instance.OpenVideo(false);
			}
			break;
		case BRAVONORStoreItem.c_HourglassProductID:
		{
			GameState.PowerupHourglass++;
			if( LevelState.Instance)
			{
				LevelState.Instance.SnapshotPowerups();
			}
		}
		break;

		case BRAVONORStoreItem.c_FireProductID:
		{
			
			GameState.PowerupFire++;
			if( LevelState.Instance )
			{
				LevelState.Instance.SnapshotPowerups();
			}
		}
		break;


		// Coins
		case BRAVONORStoreItem.c_Buy1000:
			GameState.Coins += 1000;
			break;

		case BRAVONORStoreItem.c_Buy5000:
			GameState.Coins += 5000;
			break;

		case BRAVONORStoreItem.c_Buy10000:
			GameState.Coins += 10000;
			break;

		case BRAVONORStoreItem.c_Buy15000:
			GameState.Coins += 15000;
			break;

		case BRAVONORStoreItem.c_Buy25000:
			GameState.Coins += 25000;
			break;
		case BRAVONORStoreItem.c_Promotion:
			GameState.Coins += (int)GetPrice;// give users who pay more more coins than the default (coins = price)
			break;
		case c_ToggleGod:
			{
				GameDB.Instance.IsGod = !GameDB.Instance.IsGod;
				Utils.Log("God mode: " + GameDB.Instance.IsGod);

				GameState.IsGamePaused = false;
				// After the flag is flipped and the game unpaused, the currently loaded level is
				// reloaded.
				Application.LoadLevel(Application.loadedLevel);
				break;
			}
		case BRAVONORStoreItem.c_provisions:
			// The cast binds before the division: a price of 49.9 becomes 49, which then gives 4
			// provisions.
			GameState.Instance.TotalProvisions += (int)GetPrice/10;
			Utils.Log("User bought provisions. They now have " + GameState.Instance.TotalProvisions);
			break;
		case BRAVONORStoreItem.c_UnlimitedProvisions:
			{
				GameState.Instance.HasUnlimitedProvisions = true;

				//make sure this mission is no longer on hold
				Utils.Assert(!BRAVONORMissions.BuyProvisions.IsOnHold, "Buying provisions was on hold???? Removing.");
				// The hold flag is cleared whatever the assertion's outcome. The mission counter
				// is then advanced, and the mission is deactivated if completed before the list is
				// refreshed.
				BRAVONORMissions.BuyProvisions.IsOnHold = false;


				BRAVONORMissions.BuyProvisions.Incr();
				
				if(BRAVONORMissions.BuyProvisions.IsCompleted)
				{
					BRAVONORMissions.BuyProvisions.IsActive = false;
				}
				
				BRAVONORMissions.UpdateMissionList();
				break;
			}
		case BRAVONORStoreItem.c_UnlockGame:
			Utils.Log("Unlocking the game");
			GameState.IsPremium.Value = true;
			IsActive = false;
			break;
		case BRAVONORStoreItem.c_UnlimitedTime:
			Utils.Log("Unlocking the game");
			GameState.IsUnlimitedTime.Value = true;
			IsActive = false;
			// Besides setting the flag, unlimited time adds 20 to the TimeShifter count.
			TimeShifter.Instance.Count += 20;
			break;

		}

		// In-game-currency items are paid for after their effect is applied, and the spend is
		// recorded in the statistics. For example, a price of 250 removes 250 coins.
		if( Currency == StoreItem.CurrencyType.InGameCurrency )
		{
			GameState.Coins -= (int)GetPrice;
			Statistics.Instance.Incr("CoinsSpent", (int)GetPrice);
		}
		
		base.NotifySuccessfulPurchase();
	}

	public GameObject GetParent()
	{
		return GameState.Instance.GetParent();
	}

	public override void NotifyCancelPurchase(string error)
	{
		GameState.IsGamePaused = false;
		// The pause flag is cleared first. A dialog is shown only when the store cannot show the
		// failure itself, and then the error goes to the base class.
		if (!Store.Instance.CanSupportFeature(Store.Capabilities.DisplayPurchaseFailure))
		{
			GameState.Instance.NotificationDialog("PurchaseCancelled", error, GetParent());
		}
		
		base.NotifyCancelPurchase(error);
	}

	public override void NotifyFailPurchase(string error)
	{
		GameState.IsGamePaused = false;
		if (!Store.Instance.CanSupportFeature(Store.Capabilities.DisplayPurchaseFailure))
		{
			GameState.Instance.NotificationDialog("PurchaseFailed", 
			                                      error, 
			                                      GetParent());
		}

		base.NotifyFailPurchase(error);
	}
}
