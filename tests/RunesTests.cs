/*
 * Covers the lobby's economy panels other than the factory: rune composing, buying and equipping
 * runes on rune pages, supply spins and their weighted draw, the daily sign-in cycle, achievements
 * and the first guide step. Lobby wraps Host.Lobby and pins both the server day and the last
 * check-in to the same fixed day, so sign-in treats today as already claimed. A test's own setup
 * runs afterwards and can move the check-in back. Child finds a named child under a panel, and
 * private members such as the draw are reached by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunesTests
{
    /// <summary>The Main scene for a saved player on server date "20250310", changed first by setup.</summary>
    private static UserData Lobby(Action<UserData> setup = null)
    {
        return Host.Lobby(u =>
        {
            GlobalManager.serverDateStr = "20250310";
            u.CheckinTime = "20250310";
            // The test's setup runs after the fixed day is set, so it can overwrite CheckinTime
            // and the streak.
            if (setup != null) setup(u);
        });
    }

    /// <summary>
    /// transform.Find returns null for a missing name, so a wrong child name throws here.
    /// </summary>
    private static T Child<T>(Component owner, string name) where T : Component { return owner.transform.Find(name).GetComponent<T>(); }

    [Fact]
    public void ComposeAddsTheRuneTakesTheMaterialsOrOffersTheStore()
    {
        // Two of rune 1 and 25 shards cover one composition of rune 11. Both runes and 20 shards
        // are taken, leaving 0 and 5.
        UserData user = Lobby(u => { u.ShardCount = 25; u.RunesAvaiable.Add(new UserRuneCount { RuneID = 1, Count = 2 }); });
        Host.Press(() => Host.Find<MainUIController>().ShowCompositeRunePanel());
        Host.Press(() => Host.Find<CompositeRuneBuyItem>().compositeButton.onClick.Invoke());
        Host.Press(() => Host.Find<CompositeRuneNeedPanel>().compositeButton.onClick.Invoke());
        Assert.Equal("高级力量符文", RewardsNotifyManager.Current.Tip);
        Assert.Equal(1, user.RunesAvaiable.Single(r => r.RuneID == 11).Count);
        Assert.Equal(0, user.RunesAvaiable.Single(r => r.RuneID == 1).Count);
        Assert.Equal(5, user.ShardCount);

        Host.Press(RewardsNotifyManager.Close);
        // A second try, with no rune 1 left and 5 shards, raises the confirm panel and takes
        // nothing.
        Host.Press(() => Host.Find<CompositeRuneNeedPanel>().compositeButton.onClick.Invoke());
        Assert.True(Host.Find<ConfirmPanel>() != null);
        Assert.Equal(5, user.ShardCount);
    }

    [Fact]
    public void BuyEquipAndSwitchPagesAndTheBuffReachesTheBattle()
    {
        UserData user = Lobby(u => u.Gold = 300);
        Host.Press(() => Host.Find<MainUIController>().ShowRunePanel());
        RunePanelController panel = Host.Find<RunePanelController>();
        Host.Press(() => Child<RuneItem>(panel, "slot0").onRuneItemClicked());
        // The rune costs 200 of the 300 gold.
        Host.Press(() => Host.Find<RuneBuyItem>().buyButton.onClick.Invoke());
        Assert.Equal(100, user.Gold);
        // The second buy, with 100 gold left, raises the confirm panel and keeps the gold.
        Host.Press(() => Host.Find<RuneBuyItem>().buyButton.onClick.Invoke());
        Assert.True(Host.Find<ConfirmPanel>() != null);
        Assert.Equal(100, user.Gold);

        // Equipping the rune into slot 0 of page 0 adds 5 Power to tank 1 through ApplyRuneBuff.
        Host.Press(() => Host.Find<RuneSelectPanelController>().AddRune());
        Assert.True(Child<RuneItem>(panel, "slot0").runeImage.gameObject.activeSelf);
        TankData tank = GameData.getSingleData<TankData>(1);
        Assert.Equal(tank.Power + 5, GlobalManager.ApplyRuneBuff(tank).Power);

        // Only one rune was bought, so filling slot 1 shows a shortage tip.
        Host.Press(() => Child<RuneItem>(panel, "slot1").onRuneItemClicked());
        Host.Press(() => Host.Find<RuneSelectPanelController>().AddRune());
        Assert.Equal("符文数量不足", Host.Tip());

        // Page 1 has its own empty slots, and the buff follows the page chosen. Going back to page
        // 0 and unequipping also removes it.
        Host.Press(() => Child<RunePageItem>(panel, "page1").ButtonClick());
        Assert.True(Child<RuneItem>(panel, "slot0").emptyImage.gameObject.activeSelf);
        Assert.Equal(tank.Power, GlobalManager.ApplyRuneBuff(tank).Power);
        Host.Press(() => Child<RunePageItem>(panel, "page0").ButtonClick());
        Host.Press(() => Child<RuneItem>(panel, "slot0").onRuneItemClicked());
        Host.Press(() => Host.Find<RuneSelectItem>().unequipButton.onClick.Invoke());
        Assert.Equal(tank.Power, GlobalManager.ApplyRuneBuff(tank).Power);
    }

    [Fact]
    public void FiveSpinsForFourGemsGrantEachPrizeAndAnAdGivesOne()
    {
        UserData user = Lobby(u => u.CurrencyGem = 4);
        // With the ad flag set, one more spin is offered after the five paid ones.
        AdsMain.isLoad = true;
        Host.Press(() => Host.Find<MainUIController>().ShowSuppliesPanel());
        SuppliesLuckPanel luck = Host.Find<SuppliesLuckPanel>();
        // The expected totals start from the gold held and the gems left after spending four, then
        // add each prize as it is shown.
        int gold = user.Gold, gems = user.CurrencyGem - 4;
        Host.Press(luck.ExchangeFiveButtonClick);
        // There are six rounds: five paid spins and, at i == 5, the ad spin. Each round waits 60
        // seconds for the prize panel and then dismisses it.
        for (int i = 0; i < 6; i++)
        {
            if (i == 5) Host.Press(luck.ExchangeOneButtonClick);
            Host.Wait(60);
            SuppliesGetPanel prize = Host.Find<SuppliesGetPanel>();
            gold += prize.thing.ThingCategory == ThingCategory.Gold ? prize.thing.ThingCount : 0;
            gems += prize.thing.ThingCategory == ThingCategory.Gem ? prize.thing.ThingCount : 0;
            Assert.Equal(prize.thing.Description, prize.txtDes.text);
            Host.Press(prize.ContinueButtonClick);
        }
        Assert.Equal(gold, user.Gold);
        Assert.Equal(gems, user.CurrencyGem);
        Assert.False(luck.loadingPanel.activeSelf);

        Host.Press(() => Host.Find<SuppliesPanel>().ShowProbabilityPanel());
        // The probability list has 14 entries.
        Assert.Equal(14, Host.Find<ProbabilityPanel>().content.transform.childCount);
    }

    [Fact]
    public void WeightedDrawPicksTheSlotWhoseRunningTotalReachesTheRoll()
    {
        UserData user = Lobby();
        Host.Press(() => Host.Find<MainUIController>().ShowSuppliesPanel());
        MethodInfo draw = typeof(SuppliesLuckPanel).GetMethod("GetThing", BindingFlags.NonPublic | BindingFlags.Instance);
        // The second argument is passed as 0 in every call here.
        Func<float, string> prize = roll => ((SuppliesItemData)draw.Invoke(Host.Find<SuppliesLuckPanel>(), new object[] { roll, 0 })).Description;
        // A roll of 50 still lands in the first slot while 51 moves to the second, so the first
        // weight is 50 and reaching the roll includes equality.
        Assert.Equal("宝石1个", prize(50));
        Assert.Equal("金币28个", prize(51));
        Assert.Equal("火凤凰坦克", prize(870));
        Assert.Equal("金币108个", prize(1000));
        // Once hero 5 is owned, the tank prize at 870 is swapped for gems.
        user.Heros.Single(h => h.ID == 5).IsUnLocked = true;
        Assert.Equal("宝石30个", prize(870));
    }

    [Fact]
    public void SignInGivesTodaysRewardOncePerServerDay()
    {
        // The last check-in was the day before, with two days in a row. Signing in pays 88 gold
        // for day three, stamps today's date and sets the count to 3.
        UserData user = Lobby(u => { u.CheckinTime = "20250309"; u.ContinuousSigninCount = 2; });
        int gold = user.Gold;
        Host.Press(() => Host.Find<SigninPanel>().Signin());
        Assert.Equal(gold + 88, user.Gold);
        Assert.Equal("20250310", user.CheckinTime);
        Assert.Equal(3, user.ContinuousSigninCount);
        // Reloading Main on the same server day must not show the sign-in panel again.
        SceneManager.Load("Main");
        Engine.Frame();
        Assert.Null(Host.Find<SigninPanel>());
    }

    [Fact]
    public void SignInCycleEndsWithTheTankOrGemsAndABreakStartsAgain()
    {
        // With 13 days in a row, the 14th sign-in unlocks hero 4 and resets the count to 0.
        UserData user = Lobby(u => { u.CheckinTime = "20250309"; u.ContinuousSigninCount = 13; });
        SigninPanel signin = Host.Find<SigninPanel>();
        Host.Press(signin.Signin);
        Assert.True(user.Heros.Single(h => h.ID == 4).IsUnLocked);
        Assert.Equal(0, user.ContinuousSigninCount);
        // If that tank is already owned, the same 14th day pays 10 gems instead.
        user.ContinuousSigninCount = 13;
        int gems = user.CurrencyGem;
        Host.Press(signin.Signin);
        Assert.Equal(gems + 10, user.CurrencyGem);

        // A check-in more than a day back breaks the streak, and the count is reset to 0 when the
        // lobby loads.
        user = Lobby(u => { u.CheckinTime = "20250301"; u.ContinuousSigninCount = 5; });
        Assert.Equal(0, user.ContinuousSigninCount);
    }

    [Fact]
    public void AchievementRewardIsClaimedOnceAndTheBadgeCounts()
    {
        // One play and one win complete two achievements, shown as 2 on the badge.
        UserData user = Lobby(u => { u.TotalPlayCount = 1; u.TotalSuccessCount = 1; });
        AchievementButton button = Host.Find<AchievementButton>();
        Assert.Equal("2", button.newCountText.text);
        int gold = user.Gold;
        Host.Press(button.ShowAchiemventPanel);
        Host.Press(button.ShowAchiemventPanel);
        AchievementPanelController panel = Host.Find<AchievementPanelController>();
        Assert.Equal(7, panel.contentPanel.transform.childCount);
        // Only rows with an interactable receive button are claimed. Together they pay 150 gold,
        // and closing the panel hides the new marker.
        foreach (AchievementPanelItem row in panel.contentPanel.GetComponentsInChildren<AchievementPanelItem>().Where(r => r.btnRewardReceive.interactable))
            Host.Press(row.onBtnRewardReceiveClicked);
        Assert.Equal(gold + 150, user.Gold);
        Host.Press(panel.Close);
        Assert.False(button.newImage.gameObject.activeSelf);
    }

    [Fact]
    public void AchievementConditionsCompareEachCounterAndStayMet()
    {
        // These counters complete achievements 5 and 6 when the lobby loads.
        UserData user = Lobby(u => { u.Rank = 6; u.TotalKillCount = 10; u.TotalFailureCount = 4; u.TotalMVPCount = 1; });
        Assert.Equal(new[] { 5, 6 }, user.CompletedAchievements.OrderBy(i => i));
        Host.Press(() => Host.Find<AchievementButton>().ShowAchiemventPanel());
        AchievementPanelItem[] rows = Host.Find<AchievementPanelController>().contentPanel.GetComponentsInChildren<AchievementPanelItem>();
        // Progress is shown as a percentage on one row and as count over target on the other, here
        // 4 of 5.
        Assert.Equal("50.00 %", rows.Single(r => r.txtTitle.text == "晋升").progress.ProgressDisplay);
        Assert.Equal("4/5", rows.Single(r => r.txtTitle.text == "越挫越勇").progress.ProgressDisplay);

        // Setting the kill count to zero does not undo a completed achievement. Six more stars
        // complete achievement 7 on the next LoadDataAndInit.
        user.TotalKillCount = 0;
        GlobalManager.AddStar(6);
        Host.Press(() => Host.Find<AchievementButton>().LoadDataAndInit());
        Assert.Equal(new[] { 5, 6, 7 }, user.CompletedAchievements.OrderBy(i => i));
    }

    [Fact]
    public void TheGuideGoesFromItsFirstStepToTheNextOnTheTankAttributeHint()
    {
        Lobby();
        InformationHints hints = Host.Find<InformationHints>();
        Host.Press(hints.TankAttribute);
        // After the tank attribute hint, only index 1 of foctor may be active.
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, hints.foctor.Count).Where(i => hints.foctor[i].activeSelf));
    }
}
