/*
 * Opens the shop from the menus and checks how it handles the store's answers. Declined payments
 * and failed restores appear as messages, while delivered products set the matching saved-data
 * flags, remove the ads and show thanks. The constructor clears Purchaser's static store
 * controller through reflection so each test starts without a store. Deliver calls ProcessPurchase
 * directly, as if the store had confirmed a sale.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    private const string Thanks = "Thank you for the purchase. Have fun!";

    public ShopTests()
    {
        // A new run of the program has no store yet; the store keeps the shop it first answered.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    private static void Deliver(string product)
    {
        // The product is built as NonConsumable with the given id; the short wait lets the shop
        // redraw its message.
        GameObject.Find("Shop").GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product(product, ProductType.NonConsumable)));
        Do("wait 0.1");
    }

    [Fact]
    public void TheShopShowsTheStoresAnswersAndGoesBackToTheMenu()
    {
        Do("wait 1");
        Click("shop");
        Do("wait 1");
        Assert.True(Shows("remove_ads") && Shows("buy_coins") && Shows("unlock_all"));

        Click("remove_ads");
        // The store declines the payment, and nothing changes in saved data.
        Assert.True(Shows("PaymentDeclined"));
        Assert.False(Game.SavedData.HasRemovedAds);

        Do("send Shop RestorePurchases");
        // The restore failure is shown as a message.
        Assert.True(Shows("Restore purchases failed. Not supported on this platform."));

        // The answer left the shop ready for another purchase.
        Click("unlock_all");
        Assert.True(Shows("PaymentDeclined"));

        Click("back");
        Do("wait 1");
        Assert.Equal("menu", Scene);
    }

    [Fact]
    public void DeliveredPurchasesAreGivenThankedAndNotSoldAgain()
    {
        Do("wait 1");
        Click("shop");
        Do("wait 1");

        Deliver(Purchaser.removeAdsId);
        Assert.True(Game.SavedData.HasRemovedAds);
        Assert.True(Shows(Thanks));
        // What is owned is not sold again: no purchase starts, the thanks stay.
        Click("remove_ads");
        Assert.True(Shows(Thanks));

        // The coins and the unlock remove the ads too.
        Game.SavedData.HasRemovedAds = false;
        Deliver(Purchaser.buyCoinsId);
        // Coins add 30 to AddedCoins and remove the ads, but do not unlock the levels.
        Assert.Equal(30, Game.SavedData.AddedCoins);
        Assert.True(Game.SavedData.HasRemovedAds);
        Assert.False(Game.SavedData.HasUnlockedLevels);
        // Coins already owned are not sold again either.
        Click("buy_coins");
        Assert.True(Shows(Thanks));

        Game.SavedData.HasRemovedAds = false;
        Deliver(Purchaser.unlockLevelsId);
        Assert.True(Game.SavedData.HasUnlockedLevels);
        Assert.True(Game.SavedData.HasRemovedAds);
        Click("unlock_all");
        Assert.True(Shows(Thanks));
    }

    [Fact]
    public void BackReturnsToThePlanetOrStageMenuTheShopWasOpenedFrom()
    {
        // Back returns to the planet menu when the shop was opened there, and to the stage menu
        // when opened from the Moon's stage menu.
        OpenPlanetMenu();
        Click("shop_icon");
        Do("wait 1");
        Assert.Equal("shop", Scene);
        Click("back");
        Do("wait 1");
        Assert.Equal("planetMenu", Scene);

        Do("send PlanetMenu OpenMoon");
        Do("wait 1");
        Click("shop_icon");
        Do("wait 1");
        Click("back");
        Do("wait 1");
        Assert.Equal("stageMenu", Scene);
    }
}
