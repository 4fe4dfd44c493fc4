using UnityEngine;
using System.Collections.Generic;

public class Store
{
	public enum Capabilities
	{
		InAppPurchasing,
		Promotions,
		RestorePurchases,
		DisplayPurchaseSuccess,
		DisplayPurchaseFailure,
	}

	// Turf event: a purchase went through
	public class NotifyPurchaseSuccess
	{
		public class Payload
		{
			public StoreItem item;

			public Payload(StoreItem item)
			{
				this.item = item;
			}
		}
	}

	// Turf event: the billing service did not answer
	public class NotifyPurchaseTimeout
	{
		public class Payload
		{
		}
	}

	private static Store instance;

	// The catalogue, by product ID
	private Dictionary<string, StoreItem> items = new Dictionary<string, StoreItem>();

	public static Store Instance
	{
		get
		{
			if (instance == null)
				instance = new Store();
			return instance;
		}
	}

	public StoreItem AddStoreItem(StoreItem item)
	{
		items[item.ProductID] = item;
		return item;
	}

	public StoreItem FindStoreItem(string productID)
	{
		StoreItem item;
		items.TryGetValue(productID, out item);
		return item;
	}

	public bool CanSupportFeature(Capabilities c)
	{
		return BillingService.CanSupportFeature(c);
	}

	// Items bought with coins are the game's own; the others can be sold when the billing service handles their kind
	public void ValidateStore()
	{
		foreach (StoreItem item in items.Values)
		{
			switch (item.Currency)
			{
			case StoreItem.CurrencyType.InGameCurrency:
				item.Validated = true;
				break;
			case StoreItem.CurrencyType.IAP:
				item.Validated = CanSupportFeature(Capabilities.InAppPurchasing);
				break;
			case StoreItem.CurrencyType.Promotional:
				item.Validated = CanSupportFeature(Capabilities.Promotions);
				break;
			}
		}
	}

	public void RestorePurchases()
	{
		foreach (string productID in BillingService.RestorePurchases())
		{
			StoreItem item = FindStoreItem(productID);
			if (item != null)
				item.NotifyRestoreItem();
		}
	}

	internal void Purchase(StoreItem item)
	{
		if (!item.CanPurchaseItem)
		{
			item.NotifyFailPurchase("This item cannot be purchased right now.");
			return;
		}

		// Coins are spent by the item itself when it is notified
		if (item.Currency == StoreItem.CurrencyType.InGameCurrency)
		{
			item.NotifySuccessfulPurchase();
			return;
		}

		// The billing service answers later, as a store does
		BillingService.Purchase(item.ProductID, delegate(bool paid, string reason)
		{
			if (paid)
			{
				item.NotifySuccessfulPurchase();
				LANNEVEX.Turf.ActionPayload<NotifyPurchaseSuccess,NotifyPurchaseSuccess.Payload>.Invoke(new NotifyPurchaseSuccess.Payload(item));
			}
			else
			{
				item.NotifyCancelPurchase(reason);
			}
		});
	}
}
