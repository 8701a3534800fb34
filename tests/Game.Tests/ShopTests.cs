/*
 * Drives a fresh game through the shop's three tabs with scripted taps and waits, then checks the
 * rendered screen text, the user record, the inventory and the logged analytics lines. All tests
 * but the last start from OpenShop, which names a new player so the starting balances are known:
 * 500 coins and 100 gems, as the assertions bear out. Tank offers are read from the user's slot
 * table through Slot, and chest openings are caught by the notification hook from OpenedFromShop.
 * A bank purchase ends in an error unless StandInStore.PayNextPurchase was set before the tap, and
 * the flag covers one purchase only.
 */
using System;
using System.Linq;
using Notifications;
using SeltaRia.Core;
using SeltaRia.Game;
using UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Path prefixes of the tab item lists; an unsuffixed name and an [n] suffix pick different
    /// items, e.g. CaseShopItem is the free chest and CaseShopItem[1] the silver one.
    /// </summary>
    private const string Tanks = "ShopScreen/TanksTab/Items/";
    private const string Chests = "ShopScreen/ChestsTab/Items/";
    private const string Bank = "ShopScreen/BankTab/Items/";

    /// <summary>
    /// Read afresh on each use, so a test sees balances after each tap and can set fields such as
    /// coins or gems to steer the next step.
    /// </summary>
    private static UserRecord User => UserDBManager.user.Current;

    /// <summary>
    /// Count of one card item in the player's inventory, compared before and after a buy to check
    /// that exactly the offer's count was added.
    /// </summary>
    private static int Cards(int idItem) => UserDBManager.userInventory.GetItemCount(idItem);

    // A new player names himself, then opens the shop from the tab bar (or the top panel's add
    // gems button for the bank) and picks the tab.
    private static GameRun OpenShop(ShopTab tab)
    {
        var run = new GameRun();
        run.Do("wait 5", "tap EnterNameDialog/Random", "tap EnterNameDialog/Ok", "wait 1");
        if (tab == ShopTab.Bank)
            return run.Do("tap TopPanel/Gems/Add");
        run.Do("tap MainMenuPanel/Shop");
        // Tanks needs no extra tap, since the shop opens on that tab, as the tests that read Tanks
        // items right away show.
        return tab == ShopTab.Chests ? run.Do("tap ShopScreen/ChestsButton") : run;
    }

    /// <summary>
    /// Offer slots have ids 1 to 4, matching shopTankSlotSettings[id - 1] in the generation test.
    /// </summary>
    private static UserTankShopSlotRecord Slot(int id) =>
        UserDBManager.userTankShopSlotTable.GetRecordById<UserTankShopSlotRecord>(id);

    [Fact]
    public void WeaponsTab_BuysTheRankOfferForItsCurrency_AndRefusesWhenShort()
    {
        using var run = OpenShop(ShopTab.Tanks);
        var screen = run.Show();
        // A freshly generated deal counts down from one hour, so a few seconds in the timer reads
        // 00:59:5x; another slot shows that it unlocks at rank 2.
        Assert.Contains("Next Deal In 00:59:5", screen);
        Assert.Contains("UNLOCKS AT:\\nRANK 2", screen);
        var offer = Slot(1);
        int idCard = offer.idItem.GetValue(), price = offer.totalPrice.GetValue(), cards = Cards(idCard);
        Assert.Equal(MoneyType.Coins, offer.MoneyType);
        Assert.Contains($"Price \"{price}\"", screen);

        run.Do("tap " + Tanks + "TankShopItem/Buy");
        // A new player holds 500 coins, so a price of, say, 120 leaves 380.
        Assert.Equal(500 - price, User.coins);
        Assert.Equal(cards + offer.count.GetValue(), Cards(idCard));
        Assert.True(offer.buyed);
        Assert.Contains("Purchasing operation complette", run.Show());
        // Spending is logged to analytics as an increment of a user property by the price.
        Assert.Contains("Amplitude: addUserProperty user_spent_coins+=" + price, run.Output);
        Assert.Contains("BOUGHT", run.Show());
        Assert.DoesNotContain("GET NOW", run.Show());

        // A new deal, but with too few coins: nothing is paid, nothing is added.
        run.Do("tap Alert/Ok");
        // Moving the generation date back 3601 seconds, one hour and one second, lets the deal
        // expire, so the short wait rolls new slots whose buyed flag is clear.
        User.shopTankSlotsGenerationDate = DateTime.UtcNow.AddSeconds(-3601);
        User.coins = 1;
        run.Do("wait 0.5");
        Assert.False(Slot(1).buyed);
        // The card is read from the new slot, since the roll can change the item.
        cards = Cards(Slot(1).idItem.GetValue());
        run.Do("tap " + Tanks + "TankShopItem/Buy");
        Assert.Equal(1, User.coins);
        Assert.Equal(cards, Cards(Slot(1).idItem.GetValue()));
        Assert.False(Slot(1).buyed);
        // A refused buy opens no alert, unlike the successful one above that had to be dismissed.
        Assert.DoesNotContain("Alert", run.Show());
    }

    [Fact]
    public void AWatchedAd_RollsABoughtSlotAgain()
    {
        using var run = OpenShop(ShopTab.Tanks);
        run.Do("tap " + Tanks + "TankShopItem/Buy", "tap Alert/Ok");
        // The tab switch redraws the tanks items after ads became ready; the GetNow tap then plays
        // an ad to the end and the slot is rolled again, no longer bought.
        UnityEngine.Advertisements.StandInAds.Ready = true;
        run.Do("tap ShopScreen/ChestsButton", "tap ShopScreen/TanksButton");
        run.Do("tap " + Tanks + "TankShopItem/GetNow");
        Assert.False(Slot(1).buyed);
        Assert.Contains("UnityAds: Finished", run.Output);
        Assert.DoesNotContain("BOUGHT", run.Show());
    }

    [Fact]
    public void OfferGeneration_FollowsTheRankAndTheSlotSettings()
    {
        using var run = OpenShop(ShopTab.Tanks);
        var settings = UserDBManager.GameSettings;

        // At rank 1 only slot 1 gets an item; slots 2 to 4 keep idItem 0, and the generation date
        // is reset to now.
        UserDBManager.userTankShopSlotTable.GenerateAllSlots(settings);
        Assert.True(Slot(1).idItem.GetValue() > 0);
        Assert.All(new[] { 2, 3, 4 }, id => Assert.Equal(0, Slot(id).idItem.GetValue()));
        Assert.True((DateTime.UtcNow - User.shopTankSlotsGenerationDate).TotalSeconds < 5);

        // From rank 4 all four slots are filled, each with a different card, and every slot
        // follows its own settings entry: card rarity, currency, a count within minCount..maxCount
        // and the price GetPrice derives from rarity, currency and count.
        User.playerRank = new SafeInt(4);
        UserDBManager.userTankShopSlotTable.GenerateAllSlots(settings);
        var ids = Enumerable.Range(1, 4).Select(id => Slot(id).idItem.GetValue()).ToList();
        Assert.Equal(4, ids.Distinct().Count());
        for (int id = 1; id <= 4; id++)
        {
            var slot = Slot(id);
            var slotSetting = settings.shopTankSlotSettings[id - 1];
            var card = DBManager.itemTable.GetRecordById<ItemRecord>(slot.idItem.GetValue());
            Assert.Equal(slotSetting.rarity, card.ItemRarity);
            Assert.Equal(slotSetting.moneyType, slot.MoneyType);
            Assert.InRange(slot.count.GetValue(), slotSetting.minCount, slotSetting.maxCount);
            Assert.Equal(settings.shopTankGenerationSetting.GetPrice(card.ItemRarity, slot.MoneyType, slot.count.GetValue()),
                slot.totalPrice.GetValue());
        }
    }

    /// <summary>
    /// Subscribes to the open-container notification and returns a getter for the last payload,
    /// which stays null while no chest was opened; it must be called before the tap, since a later
    /// subscription would miss the dispatch.
    /// </summary>
    private static Func<object> OpenedFromShop()
    {
        object opened = null;
        var dispatcher = (INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher));
        dispatcher.subscribe(NotificationType.OpenContainerFromShop, (type, data) => opened = data);
        return () => opened;
    }

    [Fact]
    public void ChestsTab_SellsAPaidChestForGemsThroughItsPreview()
    {
        using var run = OpenShop(ShopTab.Chests);
        var opened = OpenedFromShop();

        // CaseShopItem[1] is the silver chest priced 30 gems; its Buy opens a preview listing drop
        // ranges, here a common amount in min-max form and no epic row, rather than buying at
        // once.
        run.Do("tap " + Chests + "CaseShopItem[1]/Buy");
        var preview = run.Show();
        Assert.Contains("OPEN SILVER CHEST!", preview);
        Assert.Contains("Price \"30\"", preview);
        Assert.Matches(@"ShopCasePreviewScreen/Common/Amount ""\d+-\d+""", preview);
        Assert.DoesNotContain("ShopCasePreviewScreen/Epic/", preview);

        run.Do("tap ShopCasePreviewScreen/UnlockNow");
        // 100 starting gems minus the 30-gem price leaves 70; the preview then closes and the
        // chest record goes out in the notification.
        Assert.Equal(70, User.gems);
        Assert.Equal("Silver Chest", ((ChestRecord)opened()).name);
        Assert.DoesNotContain("ShopCasePreviewScreen", run.Show());
        Assert.Contains("Amplitude: buy_chest_in_shop {Chest=Silver Chest}", run.Output);
    }

    [Fact]
    public void ChestsTab_RefusesAChestTheGemsDoNotCover_AndOpensTheFreeOneAtOnce()
    {
        using var run = OpenShop(ShopTab.Chests);
        var opened = OpenedFromShop();
        var playerData = (IPlayerDataService)DIContainer.Resolve(typeof(IPlayerDataService));

        // 29 gems are one short of the 30-gem silver chest, so UnlockNow pays nothing, sends no
        // notification and leaves the preview open.
        User.gems = 29;
        run.Do("tap " + Chests + "CaseShopItem[1]/Buy", "tap ShopCasePreviewScreen/UnlockNow");
        Assert.Equal(29, User.gems);
        Assert.Null(opened());
        Assert.Contains("OPEN SILVER CHEST!", run.Show());

        // The unsuffixed CaseShopItem is the free chest: its Buy skips the preview, opens the
        // chest straight away and fills the reward list without touching the gems.
        run.Do("tap ShopCasePreviewScreen/Close", "tap " + Chests + "CaseShopItem/Buy");
        Assert.Equal("Free Chest", ((ChestRecord)opened()).name);
        Assert.NotEmpty(playerData.BoxOpenRewardList);
        Assert.Equal(29, User.gems);
    }

    [Fact]
    public void BankTab_ListsProducts_PurchaseEndsInError_ExchangeTurnsGemsIntoCoins()
    {
        using var run = OpenShop(ShopTab.Bank);
        var bank = run.Show();
        Assert.Contains("IAPShopItem(Clone)[1]/Name \"Pouch of Gems\"", bank);
        Assert.Contains("IAPShopItem(Clone)[1]/Count \"x550\"", bank);
        Assert.Contains("IAPShopItem(Clone)[1]/Tag \"MOST POPULAR\"", bank);
        Assert.Contains("Price \"$4.99\"", bank);

        // Without PayNextPurchase set, the store purchase ends in an error alert and the gems stay
        // at the starting 100.
        run.Do("tap " + Bank + "IAPShopItem/Buy");
        Assert.Contains("Purchasing Error", run.Show());
        Assert.Equal(100, User.gems);
        run.Do("tap Alert/Ok");

        // The first exchange item takes 10 gems and gives 500 coins: 100 - 10 = 90 gems and 500 +
        // 500 = 1000 coins.
        run.Do("tap " + Bank + "BankShopItem/Buy");
        Assert.Equal(90, User.gems);
        Assert.Contains("Amplitude: addUserProperty user_spent_gems+=10", run.Output);
        Assert.Equal(1000, User.coins);
        Assert.Contains("Purchasing operation complette", run.Show());
    }

    [Fact]
    public void ExchangeWithTooFewGems_ChangesNothing()
    {
        using var run = OpenShop(ShopTab.Bank);
        // 79 gems do not cover BankShopItem[2], so neither balance moves and no alert appears.
        User.gems = 79;
        run.Do("tap " + Bank + "BankShopItem[2]/Buy");
        Assert.Equal(79, User.gems);
        Assert.Equal(500, User.coins);
        Assert.DoesNotContain("Alert", run.Show());
    }

    [Fact]
    public void OnlyATestsOwnPayNextPurchase_PaysOnce_AndTheRevenueReachesAnalytics()
    {
        using var run = OpenShop(ShopTab.Bank);
        // The flag pays the next store purchase only: the first tap adds 100 gems for gems_pack_1,
        // 100 to 200, and reports its 0.99 USD revenue, while the second tap fails again and
        // leaves 200.
        StandInStore.PayNextPurchase = true;
        run.Do("tap " + Bank + "IAPShopItem/Buy");
        Assert.Equal(200, User.gems);
        Assert.Contains("Purchasing operation complette", run.Show());
        Assert.Contains("Amplitude: revenue {productId=gems_pack_1, quantity=1, price=0.99", run.Output);
        Assert.Contains("AppsFlyer: af_purchase {af_content_id=gems_pack_1, af_content_type=hard_inapp, af_revenue=0.99, af_currency=USD, af_quantity=1}", run.Output);

        run.Do("tap Alert/Ok", "tap " + Bank + "IAPShopItem/Buy");
        Assert.Equal(200, User.gems);
        Assert.Contains("Purchasing Error", run.Show());
    }

    [Fact]
    public void MatchAndVictoryTotals_CountOnAcrossRuns()
    {
        // Declared without using because Restart replaces the run; the last instance is disposed
        // explicitly before its output is read.
        var run = new GameRun();
        run.Do("wait 5");
        MetricController.instance.AddEnterMatch();
        MetricController.instance.AddMatch();
        // Counters persist across the restart: two AddMatch calls in two runs total 2, while the
        // single AddEnterMatch never reaches 2.
        run = run.Restart();
        run.Do("wait 5");
        MetricController.instance.AddMatch();
        MetricController.instance.AddVictory("Desert");
        run.Dispose();
        Assert.Contains("Amplitude: user_match {MatchCount=2}", run.Output);
        Assert.Contains("Amplitude: user_victory {VictoryCount=1}", run.Output);
        Assert.DoesNotContain("MatchEnterCount=2", run.Output);
    }
}
