/*
 * Push button whose press depends on the State chosen for it. Buy purchases the "unlock" store
 * item. MainMenu loads the main menu. Restore calls the store's restore-purchases path, or
 * purchases the same "unlock" item when the store lacks that capability. Initialization uses the
 * same capability check to pick the Restore button's label, and every state update sends the
 * player to the first map once the premium flag is set.
 */
using UnityEngine;

public class ButtonMapPurchase : PushButton
{
	public enum State
	{
		Buy = 0,
		MainMenu = 1,
		Restore = 2,
	}
	
	public State buttonState;
	
	public LocalizeText text;
	
	public override void DoButtonAction()
	{
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.High);
		
		if (buttonState == State.Buy)
		{
			StoreItem buyMapItem = Store.Instance.FindStoreItem("unlock");
			// The null check after the assert means a missing store item ends the press quietly,
			// without a dereference and without the base action, whatever the assert does.
			Utils.Assert(buyMapItem != null, "Unable to locate the store item needed to unlock the game" );
			if( buyMapItem == null ) return;
			
			
			buyMapItem.PurchaseItem();
			return;
		}
		else if( buttonState == State.MainMenu)
		{
			// MainMenu does not return, so after the load it passes both Restore checks and
			// reaches base.DoButtonAction; Buy and Restore return before it.
			LevelLoader.LoadMainMenu();
		}
		
		if (buttonState == State.Restore && Store.Instance.CanSupportFeature(Store.Capabilities.RestorePurchases))
		{
			Store.Instance.RestorePurchases();
			return;
		}
		else if (buttonState == State.Restore)
		{
			StoreItem restoreMapItem = Store.Instance.FindStoreItem("unlock");
			Utils.Assert(restoreMapItem != null, "Unable to locate the store item needed to unlock the game" );
			if( restoreMapItem == null ) return;
			
			restoreMapItem.PurchaseItem();
			return;
		}
		
		base.DoButtonAction();
	}
	
	public override void InitializeButtonState()
	{
		// Only Restore buttons change their label, so the text reference may be left unset on Buy
		// and MainMenu buttons.
		if (buttonState == State.Restore)
		{
			if (Store.Instance.CanSupportFeature(Store.Capabilities.RestorePurchases))
			{
				text.SetTextID("restorepurchase");
			}
			else
			{
				text.SetTextID("restorebuypurchase");
			}
		}
		
		base.InitializeButtonState();
	}
	
	public override void DoUpdateButtonState ()
	{
		// This runs on every state update, so a premium player who reaches a screen with this
		// button is moved on to the first map.
		if (GameState.IsPremium.Value)
		{
			LevelLoader.LoadMap1();
		}
		
		base.DoUpdateButtonState ();
	}
}
