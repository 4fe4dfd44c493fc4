/*
 * A catalogue entry that keeps fixed product data next to a price, quantity, validation flag and
 * active flag that can change; PurchaseItem hands the item to Store.Instance.Purchase, which
 * answers through the Notify methods, and subclasses override those hooks to grant or restore what
 * was bought.
 */
using UnityEngine;

public class StoreItem
{
	public enum CurrencyType
	{
		IAP,
		InGameCurrency,
		Promotional,
	}

	private int tab;
	private string productID;
	private string title;
	private string description;
	private string priceString;
	private float price;
	private int quantity;
	private CurrencyType currency;
	private bool active;
	private bool visible;
	private bool validated;

	public StoreItem(int tab, string productID, string title, string description, string priceString, float price, int quantity, CurrencyType currency, bool active, bool visible)
	{
		this.tab = tab;
		this.productID = productID;
		this.title = title;
		this.description = description;
		this.priceString = priceString;
		this.price = price;
		this.quantity = quantity;
		this.currency = currency;
		this.active = active;
		this.visible = visible;
		// Coin items start validated, as Store.ValidateStore also sets them; IAP and promotional
		// items stay unvalidated until ValidateStore asks the billing service.
		validated = currency == CurrencyType.InGameCurrency;
	}

	public int Tab
	{
		get { return tab; }
	}

	public string ProductID
	{
		get { return productID; }
	}

	public string Title
	{
		get { return title; }
	}

	public string Description
	{
		get { return description; }
	}

	public CurrencyType Currency
	{
		get { return currency; }
	}

	public float GetPrice
	{
		get { return price; }
		set { price = value; }
	}

	// Coin prices have no price string of their own
	public string GetPriceString
	{
		get
		{
			if (priceString != null)
				return priceString;
			// With no price string the price is truncated, not rounded, so a price of 149.9 shows
			// as "149".
			return ((int)price).ToString();
		}
	}

	// How many can be bought now; 0 takes the item off sale
	public int Quantity
	{
		get { return quantity; }
		set { quantity = value; }
	}

	public bool Validated
	{
		get { return validated; }
		set { validated = value; }
	}

	public virtual bool IsActive
	{
		get { return active; }
		set { active = value; }
	}

	public virtual bool IsVisible
	{
		get { return visible; }
	}

	public virtual bool CanPurchaseItem
	{
		// An unvalidated item, or a quantity of 0 or less, makes Store.Purchase call
		// NotifyFailPurchase instead of buying.
		get { return validated && quantity > 0; }
	}

	public void PurchaseItem()
	{
		Store.Instance.Purchase(this);
	}

	/// <summary>
	/// Does nothing here; Store calls it at once for coin purchases and from the billing callback
	/// for paid ones.
	/// </summary>
	public virtual void NotifySuccessfulPurchase()
	{
	}

	public virtual void NotifyCancelPurchase(string error)
	{
		Utils.Log("Purchase cancelled: " + productID + " " + error);
	}

	public virtual void NotifyFailPurchase(string error)
	{
		Utils.Log("Purchase failed: " + productID + " " + error);
	}

	public virtual void NotifyRestoreItem()
	{
	}

	public virtual void NotifyChargeback()
	{
	}
}
