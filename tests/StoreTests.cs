/*
 * Tests store purchases in the lobby: gold and gem prices, shortfalls, one-time real-money offers,
 * payments through the store, ads, and the gem and gold buy panels. Each test opens the store for
 * a saved player with 500 gold and 20 gems, buys through a row or panel, and checks the balances.
 * Items reach the user only when TakeReward closes the reward notice.
 */
using System;
using System.Linq;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoreTests
{
    /// <summary>The Main scene for a saved player (500 gold, 20 gems), changed first by setup, with the store open.</summary>
    private static UserData Store(Action<UserData> setup = null)
    {
        UserData user = Host.Lobby(setup);
        Host.Press(() => Host.Find<MainUIController>().ShowStorePanel());
        return user;
    }

    private static StorePanelItem Row(int chargePointID)
    {
        // First throws if no row has that charge point, as happens after a one-time offer is
        // bought.
        return Host.Find<Purchaser>().spi.First(r => r.chargePointID == chargePointID);
    }

    /// <summary>Closes the reward notice, which hands the item over; returns what it showed.</summary>
    private static string TakeReward()
    {
        // Tip is read before Close because closing hands the item over.
        string tip = RewardsNotifyManager.Current.Tip;
        Host.Press(RewardsNotifyManager.Close);
        return tip;
    }

    private static void Confirm() { Host.Press(() => Host.Find<ConfirmPanel>().OKClick()); }

    [Fact]
    public void BuyWithGoldTakesTheGoldAndHandsTheItemOver()
    {
        UserData user = Store();
        Host.Press(() => Row(5).Buy());
        // Gold goes from 500 to 200, so row 5 costs 300 gold; it gives 30 shards.
        Assert.Equal(200, user.Gold);
        Assert.Equal("一包碎片", TakeReward());
        Assert.Equal(30, user.ShardCount);
    }

    [Fact]
    public void BuyWithGemsTakesTheGemsAndHandsTheItemOver()
    {
        UserData user = Store();
        Host.Press(() => Row(2).Buy());
        // Gems go from 20 to 2, so row 2 costs 18 gems; it adds 2000 gold.
        Assert.Equal(2, user.CurrencyGem);
        Assert.Equal("一箱金币", TakeReward());
        Assert.Equal(2500, user.Gold);
    }

    [Fact]
    public void ShortOfGoldOrGemsTheTipShowsAndNothingIsTaken()
    {
        // 299 gold and 17 gems are each one short of what rows 5 and 2 cost.
        UserData user = Store(u => { u.Gold = 299; u.CurrencyGem = 17; });
        Host.Press(() => Row(5).Buy());
        Assert.Equal(GameData.getText("60"), Host.Tip());
        Host.Press(() => Row(2).Buy());
        Assert.Equal(GameData.getText("226"), Host.Tip());
        Assert.Null(RewardsNotifyManager.Current);

        Host.Press(() => Host.Find<MainUIController>().ShowGoldBuyPanel());
        Host.Press(() => Host.Find<GoldBuyPanel>().contenPanel.GetComponentsInChildren<GoldBuyPanelItem>()[3].buyGold());
        Confirm();
        Assert.Equal("宝石不足！", Host.Tip());
        // None of the three attempts changed gold, gems or shards.
        Assert.Equal(new[] { 299, 17, 0 }, new[] { user.Gold, user.CurrencyGem, user.ShardCount });
    }

    [Fact]
    public void RealMoneyOfferIsHandedOverOnceThenHiddenFromTheList()
    {
        UserData user = Store();
        Purchaser purchaser = Host.Find<Purchaser>();
        Assert.Equal(6, purchaser.spi.Count);
        Host.Press(() => purchaser.PartialCategoryDisplayCommodities(1));
        // Category 1 leaves only charge points 3 and 4 shown.
        Assert.Equal(new[] { 3, 4 }, purchaser.spi.Where(r => r.gameObject.activeSelf).Select(r => r.chargePointID));
        Assert.Equal("¥1", Row(4).txtPrice.text);

        Host.Press(() => Row(4).Buy());
        Assert.Equal("新手礼包", TakeReward());
        // The pack adds 1000 gold, 20 gems and 50 shards. Charge point 4 is recorded, so it leaves
        // spi at once and is missing from the list rebuilt after reopening.
        Assert.Equal(new[] { 1500, 40, 50 }, new[] { user.Gold, user.CurrencyGem, user.ShardCount });
        Assert.Equal(new[] { 4 }, user.BoughtNotRepeatChargePoint);
        Assert.Equal(5, purchaser.spi.Count);

        Host.Press(() => Host.Find<StorePanel>().Return());
        Host.Press(() => Host.Find<MainUIController>().ShowStorePanel());
        Assert.Equal(5, purchaser.content.transform.childCount);
        Assert.DoesNotContain(purchaser.spi, r => r.chargePointID == 4);
    }

    [Fact]
    public void RealMoneyThroughTheStoreIsAnsweredUnpaidAndGrantsNothing()
    {
        UserData user = Store();
        Purchaser purchaser = Host.Find<Purchaser>();
        Host.Press(purchaser.InitializePurchasing);
        Host.Press(() => purchaser.BuyConsumable("gems_60"));
        // The purchase is answered unpaid: the loading panel closes, no reward shows and gems stay
        // at 20.
        Assert.False(purchaser.loadingPanel.activeSelf);
        Assert.Null(RewardsNotifyManager.Current);
        Assert.Equal(20, user.CurrencyGem);
    }

    [Fact]
    public void WatchingAnAdHandsTheItemOver()
    {
        UserData user = Store();
        // Ads are loaded first; row 6 then gives 10 shards and takes no gold or gems.
        AdsMain.LoadAds();
        Host.Press(() => Row(6).Buy());
        Assert.Equal("看广告领碎片", TakeReward());
        Assert.Equal(10, user.ShardCount);
    }

    [Fact]
    public void BuyGemsAfterTheConfirm()
    {
        UserData user = Store();
        Host.Press(() => Host.Find<MainUIController>().ShowGemBuyPanel());
        GemBuyPanelItem[] rows = Host.Find<GemBuyPanel>().contenPanel.GetComponentsInChildren<GemBuyPanelItem>();
        Assert.Equal(new[] { "¥6", "¥12", "¥30", "¥68", "¥128" }, rows.Select(r => r.buttonText.text));
        Host.Press(rows[1].buyGem);
        Confirm();
        Assert.Equal("+13宝石!", Host.Tip());
        // The second gem row adds 13: 20 becomes 33.
        Assert.Equal(33, user.CurrencyGem);
    }

    [Fact]
    public void BuyGoldWithGems()
    {
        UserData user = Store();
        Host.Press(() => Host.Find<MainUIController>().ShowGoldBuyPanel());
        GoldBuyPanelItem[] rows = Host.Find<GoldBuyPanel>().contenPanel.GetComponentsInChildren<GoldBuyPanelItem>();
        Assert.Equal(5, rows.Length);
        Host.Press(rows[1].buyGold);
        Confirm();
        Assert.Equal("+500金币！", Host.Tip());
        // The second gold row trades 5 gems for 500 gold.
        Assert.Equal(new[] { 1000, 15 }, new[] { user.Gold, user.CurrencyGem });
    }
}
