/*
 * Fills a dialog's title and description labels from localization text IDs, skipping any label
 * left unassigned.
 */
using UnityEngine;

public class NotificationDialogController : DialogController
{	
	public LocalizeText titleText;
	public LocalizeText description;
	
	public void SetNotification( string titleID, string descriptionID )
	{
		if( titleText )
		{
			titleText.SetTextID( titleID, string.Empty );
		}
		
		if( description )
		{
			description.SetTextID( descriptionID, string.Empty );
		}
	}
}
