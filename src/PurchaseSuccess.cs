/*
 * Shows a purchased item's picture and inserts its localized title into the message.
 */
using UnityEngine;

public class PurchaseSuccess : MonoBehaviour
{
	public GameObject image;
	public StoreItem item;
	public LocalizeText text;
	float time;
	
	public void SuccessBuyItem( BRAVONORStoreItem item )
	{
		// Must be set before RebuildText, because parser reads item.Title.
		this.item = item;
		image.GetComponent<Renderer>().material = item.image;
		text.CustomParser = new StringFormatter.ParseString( parser );
		text.RebuildText();
	}
	
	string parser( ref string Key )
	{
		if( Key == "%purchaseitem%" )
			return Localize.GetString( item.Title, null );
		
		return null;
	}
}
