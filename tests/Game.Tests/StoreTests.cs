/*
 * Boots the game in this process through PlayerHost with its output discarded and waits for the
 * main menu. It then buys store items and checks coins, bomb count and notification dialogs in
 * GameState; each check builds on the balance the previous step left.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // D2: the store's purchase rules, on the game booted in this process as the player boots it.
    public class StoreTests
    {
        [Fact]
        public void CoinPurchasesTakeTheirPriceAndInAppPurchasesEndCancelled()
        {
            PlayerHost host = new PlayerHost(PlayerRun.NewDataFolder(), false, TextWriter.Null);
            host.Boot();
            Engine.RunSeconds(8);
            Assert.Equal("mainmenu", Application.loadedLevelName);
            Assert.Equal(500, GameState.Coins);
            int bombs = GameState.PowerupBombs;

            StoreItem bomb = Store.Instance.FindStoreItem("bomb");
            bomb.PurchaseItem();
            Assert.Equal(bombs + 1, GameState.PowerupBombs);
            // From 500 coins, one bomb costs 250.
            Assert.Equal(250, GameState.Coins);

            // 100 is below that price, so the purchase changes nothing.
            GameState.Coins = 100;
            Assert.False(bomb.CanPurchaseItem);
            bomb.PurchaseItem();
            Assert.Equal(bombs + 1, GameState.PowerupBombs);
            Assert.Equal(100, GameState.Coins);

            // Counted first so that one new dialog after the in-app purchase can be spotted.
            int dialogs = Object.FindObjectsOfType<NotificationDialogController>().Length;
            Store.Instance.FindStoreItem("5000coins").PurchaseItem();
            Engine.RunSeconds(1);
            Assert.Equal(100, GameState.Coins);
            Assert.Equal(dialogs + 1, Object.FindObjectsOfType<NotificationDialogController>().Length);
        }
    }
}
