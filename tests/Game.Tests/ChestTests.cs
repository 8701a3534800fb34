/*
 * Checks chest slots, unlock prices, chest opening and the random rolls behind rewards. Some
 * checks script the lobby through GameRun, and others call the data tables in DBManager and
 * UserDBManager directly. User data is edited and then saved with UserDBManager.Save, so the slot
 * contents and unlock start times that a test sets are what the game reads. Several tests change
 * table records in memory, such as weights, a chest's price currency and added packs. The assembly
 * disables parallel test runs, so these tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SeltaRia.Core;
using Xunit;

public class ChestTests
{
    private static UserRecord User => UserDBManager.user.Current;

    private static IPlayerDataService PlayerData => (IPlayerDataService)DIContainer.Resolve(typeof(IPlayerDataService));

    // A new player named, in the lobby; setUp runs before the lobby shows its slots.
    private static GameRun Lobby(Action setUp = null)
    {
        var run = new GameRun();
        // Five seconds of frames bring up the name dialog; setUp then edits the user record before
        // the name is entered.
        run.Do("wait 5");
        setUp?.Invoke();
        return run.Do("type EnterNameDialog/Input Tester", "tap EnterNameDialog/Ok", "wait 1");
    }

    /// <summary>
    /// Backdates the start of a slot's unlock and saves. The time left is then the chest's duration
    /// less these seconds. Any slot other than 0 is treated as slot 1.
    /// </summary>
    private static void StartedSecondsAgo(int slot, double seconds)
    {
        var time = DateTime.UtcNow.AddSeconds(-seconds);
        if (slot == 0) User.idChestStartOpenTimeSlot0 = time; else User.idChestStartOpenTimeSlot1 = time;
        UserDBManager.Save();
    }

    [Fact]
    public void Job6_SlotPreview_StartUnlock_OtherSlotOnlyUnlockNow_UnlockNowPaysTheShrunkPrice()
    {
        // Slot 0 holds the new player's wooden chest; chest 2 is put in slot 1.
        using var run = Lobby(() => UserDBManager.user.SetChestToSlot(1, 2));

        run.Do("tap BattleScreen/Chests/Slot0");
        var preview = run.Show();
        Assert.Contains("Header \"OPEN WOODEN CHEST!\"", preview);
        Assert.Contains("Coins/Amount \"20-40\"", preview);
        Assert.Contains("Amount \"2-6\"", preview);
        Assert.Contains("StartUnlock", preview);
        Assert.DoesNotContain("UnlockNow", preview);

        run.Do("tap CasePreviewScreen/StartUnlock");
        Assert.DoesNotContain("CasePreviewScreen", run.Show());
        // The wooden chest unlocks in 30 s, and a little time has passed before the check.
        Assert.InRange(UserDBManager.user.GetChestTimerInSlot(0), 29f, 30f);

        run.Do("tap BattleScreen/Chests/Slot1");
        preview = run.Show();
        Assert.Contains("Another chest is unlocking", preview);
        // While slot 0 unlocks, slot 1 offers no StartUnlock, only a price to open it now.
        Assert.Contains("Price \"30\"", preview);
        Assert.DoesNotContain("StartUnlock", preview);
        run.Do("tap CasePreviewScreen/Close");

        run.Do("tap BattleScreen/Chests/Slot0");
        // Ten gems with the full 30 s left; after 15 s the price halves to 5.
        Assert.Contains("Price \"10\"", run.Show());
        StartedSecondsAgo(0, 15);
        run.Do("wait 1");
        Assert.Contains("Price \"5\"", run.Show());
        run.Do("tap CasePreviewScreen/UnlockNow");

        // The new player's 100 gems less the 5 paid.
        Assert.Equal(95, User.gems);
        Assert.Equal(0, UserDBManager.user.GetChestInSlot(0));
        Assert.DoesNotContain("CasePreviewScreen", run.Show());
        // Opening the chest replaces the lobby, so BattleScreen is gone as well.
        Assert.DoesNotContain("BattleScreen", run.Show());
    }

    [Fact]
    public void Job7_AReadyEpicChestOpens_NewCardsOneByOne_ThenTheList_RewardsAreKept()
    {
        using var run = Lobby(() =>
        {
            UserDBManager.user.SetChestToSlot(0, 4);
            // Started long enough ago that the chest is ready, so tapping the slot opens it at
            // once instead of showing the preview.
            StartedSecondsAgo(0, 1801);
        });

        run.Do("tap BattleScreen/Chests/Slot0");
        // Sorting by item id puts the coin reward first; the rest are weapon cards.
        var rewards = PlayerData.BoxOpenRewardList.OrderBy(r => r.idItem).ToList();
        Assert.Equal(0, UserDBManager.user.GetChestInSlot(0));
        Assert.Equal(MoneyType.Coins, rewards[0].moneyType);
        Assert.DoesNotContain("BattleScreen", run.Show());

        run.Do("wait 1");
        // The coin reward is the first card shown, a second after the tap.
        Assert.Contains($"Card/Money/Count \"{rewards[0].count}\"", run.Show());
        foreach (var card in rewards.Skip(1))
        {
            // Epic and rare weapons the player did not own: each arrives NEW, unlocked by its first card.
            run.Do("tap CaseOpeningScreen");
            var screen = run.Show();
            var weapon = DBManager.weaponTable.GetRecordByItemId(card.idItem);
            // Item 16 is taken as the epic weapon, and every other card as rare.
            var rarity = card.idItem == 16 ? "EPIC" : "RARE";
            Assert.Contains($"Info/Name \"{weapon.weaponName.ToUpper()}\"", screen);
            Assert.Contains($"Info/Cards \"x{card.count}\"", screen);
            Assert.Contains($"Info/Rarity \"{rarity} WEAPON\"", screen);
            Assert.Contains("Info/Level \"LEVEL 1\"", screen);
            Assert.Contains("Info/New \"NEW\"", screen);
            // One card is spent on unlocking the weapon, so the progress starts at count minus
            // one.
            Assert.Contains($"Count \"{card.count - 1}/", screen);
        }

        run.Do("tap CaseOpeningScreen", "wait 1");
        var list = run.Show();
        // The list has one TanksListItem row with a card count for each weapon reward.
        Assert.Equal(rewards.Count - 1, list.Split('\n').Count(l => l.Contains("TanksListItem(Clone)") && l.Contains("/Cards \"x")));
        Assert.Contains($"MoneyListItem(Clone)/Count \"{rewards[0].count}\"", list);
        run.Do("tap CaseOpeningScreen");

        var lobby = run.Show();
        Assert.DoesNotContain("CaseOpeningScreen", lobby);
        Assert.Contains("BattleScreen", lobby);
        // The new player's 500 coins plus the coins of the chest.
        Assert.Equal(500 + rewards[0].count, User.coins);
        foreach (var card in rewards.Skip(1))
        {
            var weapon = DBManager.weaponTable.GetRecordByItemId(card.idItem);
            // Owning the weapon's current upgrade item means it is unlocked. The leftover cards
            // stay in the inventory under the card's item id.
            Assert.True(UserDBManager.userInventory.HasItem(DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(weapon.id).idItem));
            Assert.Equal(card.count - 1, UserDBManager.userInventory.GetItemCount(card.idItem));
        }
    }

    [Fact]
    public void UnlockNow_WithTooFewGems_ChangesNothing_UnlessThePriceIsInCoins()
    {
        using var run = Lobby(() =>
        {
            UserDBManager.user.StartOpenChestInSlot(0);
            // Leaves 5 of the 100 gems, which is below the price of the unlock that has just
            // started.
            UserDBManager.user.AddMoney(MoneyType.Gems, -95);
        });

        run.Do("tap BattleScreen/Chests/Slot0");
        run.Do("tap CasePreviewScreen/UnlockNow");

        Assert.Equal(5, User.gems);
        Assert.Equal(1, UserDBManager.user.GetChestInSlot(0));
        Assert.Contains("CasePreviewScreen", run.Show());

        // A wooden chest priced in coins is paid from the coins, whatever the gems.
        DBManager.itemTable.GetRecordById<ItemRecord>(21).MoneyType = MoneyType.Coins;
        // The wait lets the open preview refresh its price before the second tap.
        run.Do("wait 1", "tap CasePreviewScreen/UnlockNow");
        Assert.Equal(5, User.gems);
        // The coin payment is seen through the analytics line for spent coins.
        Assert.Contains("Amplitude: addUserProperty user_spent_coins+=", run.Output);
        Assert.Equal(0, UserDBManager.user.GetChestInSlot(0));
    }

    [Fact]
    public void UnlockPrice_ShrinksWithTheTimeLeft_FullBeforeStart_FreeWhenReady()
    {
        using var run = new GameRun();
        int Price()
        {
            DBManager.chestTable.GetChestCostInSlot(0, out var type, out var cost);
            Assert.Equal(MoneyType.Gems, type);
            return cost;
        }

        // Slot 0 has not been started, so the full price of 10 gems is charged.
        Assert.Equal(10, Price());
        StartedSecondsAgo(0, 15);
        Assert.Equal(5, Price());
        StartedSecondsAgo(0, 29.5);
        // Half a second left of 30 is a sixth of a gem, and that still costs 1.
        Assert.Equal(1, Price());
        StartedSecondsAgo(0, 31);
        Assert.True(UserDBManager.user.IsChestReadyInSlot(0));
        Assert.Equal(0, Price());
    }

    [Fact]
    public void WeightedPicks_FollowTheWeights_AndNeverPickAZeroWeight()
    {
        using var run = new GameRun();
        var wooden = DBManager.chestTable.GetRecordById<ChestRecord>(1);
        var silver = DBManager.chestTable.GetRecordById<ChestRecord>(2);

        // With wooden at weight 0, fifty draws of GetRandomChest(1) must all give silver.
        wooden.weight = 0;
        silver.weight = 1;
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Same(silver, DBManager.chestTable.GetRandomChest(1)));

        wooden.weight = 1;
        var picks = Enumerable.Range(0, 400).Select(_ => DBManager.chestTable.GetRandomChest(1)).ToList();
        // The range 120–280 centres on 200 of 400, which is what two chests of equal weight would
        // give.
        Assert.InRange(picks.Count(c => c == silver), 120, 280);

        // The same rule inside a pack: an entry of weight 0 never comes out.
        var entries = DBManager.itemPackTable.GetAllRecordsFromPack(4);
        entries.ForEach(e => e.weight = 0);
        // Only the last entry keeps a weight, so it is the only one that can be drawn.
        entries[^1].weight = 1;
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Same(entries[^1], DBManager.itemPackTable.GetRandomRecordFromPack(4)));

        // And in the arena table's pick, which draws from every chest.
        var chests = DBManager.chestTable.Records.Cast<ChestRecord>().ToList();
        chests.ForEach(c => c.weight = 0);
        chests[^1].weight = 1;
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Same(chests[^1], DBManager.gameArenaTable.GetRandomChest()));
    }

    /// <summary>
    /// Adds a pack item, its pack record, and one entry per (item, count) with weight 1 and a fixed
    /// count, so rolling the pack gives known results. Each entry id is 1000 plus the table's count
    /// at that moment, so it differs from the entry added just before.
    /// </summary>
    private static void AddPack(int id, params (int idItem, int count)[] entries)
    {
        var item = new ItemRecord(DBManager.itemTable) { id = id, ItemType = ItemType.Pack };
        DBManager.itemTable.Records.Add(item);
        DBManager.packTable.Records.Add(new PackRecord(DBManager.packTable) { id = id, idItem = id });
        foreach (var (idItem, count) in entries)
            DBManager.itemPackTable.Records.Add(new ItemPackRecord(DBManager.itemPackTable)
                { id = 1000 + DBManager.itemPackTable.Count, idPack = id, idItem = idItem, weight = 1, minCount = count, maxCount = count });
    }

    [Fact]
    public void PackExpansion_RollsNestedPacks_AndStopsAtACycle()
    {
        using var run = new GameRun();
        int Cards(List<ItemData> items) => items.Where(i => i.moneyType == MoneyType.None).Sum(i => i.count);

        AddPack(90, (11, 3));          // 3 Pistol cards
        AddPack(91, (90, 2));          // the pack above, rolled twice
        AddPack(92, (93, 1));          // 92 -> 93 -> 92: a cycle
        AddPack(93, (92, 1));

        var nested = DBManager.packTable.GetRandomItemData(91);
        // Pack 91 rolls pack 90 twice, with 3 Pistol cards each time, merged into a single entry
        // of 6.
        Assert.Equal(new[] { (11, 6) }, nested.Select(i => (i.idItem, i.count)));

        // The 92→93→92 cycle yields nothing, and the log names the pack where the cycle was found.
        Assert.Empty(DBManager.packTable.GetRandomItemData(92));
        Assert.Contains("Find cycle link in idPack = 92", run.Output);
        // The guard forgets the packs once expanded: the same packs roll again afterwards.
        Assert.Equal(6, Cards(DBManager.packTable.GetRandomItemData(91)));
    }

    [Fact]
    public void DifferentCardsPerRarity_AreCapped_KeepingTheCardCount()
    {
        using var run = new GameRun();
        // The private method is reached by reflection. It takes the rolled items and a cap for
        // each rarity, where a cap of 0 leaves that rarity alone, as the SMG shows.
        var cap = typeof(ChestTable).GetMethod("ApplyMaxDifferentCards", BindingFlags.NonPublic | BindingFlags.Instance);
        var items = new List<ItemData>
        {
            new ItemData { idItem = 11, count = 2 }, new ItemData { idItem = 12, count = 3 },  // Pistol, Shotgun: common
            new ItemData { idItem = 13, count = 1 },                                            // SMG: uncommon, no cap
            new ItemData { moneyType = MoneyType.Coins, count = 40 },
        };
        var limits = new int[(int)ItemRarity.ItemRarityCount];
        limits[(int)ItemRarity.Common] = 1;

        var capped = (List<ItemData>)cap.Invoke(DBManager.chestTable, new object[] { items, limits });

        Assert.Equal(40, capped.Single(i => i.idItem == 0).count);
        Assert.Equal(1, capped.Single(i => i.idItem == 13).count);
        // The cap of 1 leaves one of the two common weapons, holding both counts, 2 + 3 = 5. Three
        // items remain: coins, SMG and that weapon.
        var common = capped.Single(i => i.idItem == 11 || i.idItem == 12);
        Assert.Equal(5, common.count);
        Assert.Equal(3, capped.Count);
    }
}
