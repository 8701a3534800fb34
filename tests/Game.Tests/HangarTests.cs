/*
 * Drives the game through GameRun on fresh profiles and checks the Hangar tab, the weapon info and
 * upgrade screens, and the upgrade lookup rules of IDBDataService. Most tests start from Hangar(),
 * which names the player and opens the tab, then issue tap, drag and wait commands. Results are
 * read back two ways: from the scene through EngineHost.Find, and from the profile through
 * UserDBManager's user record and inventory counts. Weapon slots hold upgrade ids, so equipping
 * and upgrading both appear as changes in User.weaponSlots.
 */
using System.Linq;
using SeltaRia.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HangarTests
{
    /// <summary>
    /// Path prefix of the weapon list, whose entries are named as in Common10002 or Epic70001.
    /// </summary>
    private const string List = "HangarScreen/List/Content/";

    // Fresh profile, named, in the main menu's Hangar tab.
    private static GameRun Hangar() =>
        new GameRun().Do("wait 3", "tap EnterNameDialog/Random", "tap EnterNameDialog/Ok", "tap MainMenuPanel/Hangar");

    /// <summary>
    /// Reads a TextMeshPro label and falls back to a legacy UI Text. It throws rather than
    /// returning null if the path is not found or has neither component.
    /// </summary>
    private static string Text(string path)
    {
        var go = EngineHost.Find(path);
        return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
    }

    /// <summary>
    /// True when EngineHost.Find returns an object for the path; the tests treat false as "not
    /// shown".
    /// </summary>
    private static bool Shown(string path) => EngineHost.Find(path) != null;

    /// <summary>
    /// Read again on each access, so it reflects the record after every command.
    /// </summary>
    private static UserRecord User => UserDBManager.user.Current;

    /// <summary>
    /// Current inventory count of one item id; the tests read both card items and upgrade ids
    /// through it.
    /// </summary>
    private static int Count(int idItem) => UserDBManager.userInventory.GetItemCount(idItem);

    [Fact]
    public void Hangar_ListsOwnedAndRarerFirst_DragOntoSlotSwaps()
    {
        using var run = Hangar();
        // Weapon names in the order the list's children appear.
        var names = EngineHost.Find("HangarScreen/List/Content").GetComponentsInChildren<HangarTanksListItem>().Select(i => i.WeaponRecord.weaponName);
        // The three weapons a fresh profile equips (Pistol, Shotgun, SMG) come ahead of the three
        // it does not own.
        Assert.Equal(new[] { "SMG", "Pistol", "Shotgun", "Burst Rifle", "Assault Rifle", "Sniper Rifle" }, names);
        // Equipped and unowned entries carry different child markers, Equipped and NotFound.
        Assert.True(Shown(List + "Common10002/Equipped"));
        Assert.True(Shown(List + "Epic70001/NotFound"));
        Assert.Equal("Pistol", Text("HangarScreen/Slots/Slot0/Name"));
        // A fresh profile already holds the four cards Pistol's next upgrade costs; the low-coins
        // test reads item 11 as 4.
        Assert.Equal("4/4", Text("HangarScreen/Slots/Slot0/Cards/Count"));

        // Drops slot 0's weapon onto slot 2.
        run.Do("drag " + List + "Common10002 HangarScreen/Slots/Slot2");

        // The slots start as { 101, 201, 301 }; the drag swaps 101 and 301 rather than overwriting
        // slot 2.
        Assert.Equal(new[] { 301, 201, 101 }, User.weaponSlots);
        Assert.Equal("SMG", Text("HangarScreen/Slots/Slot0/Name"));
        Assert.Equal("Pistol", Text("HangarScreen/Slots/Slot2/Name"));
    }

    [Fact]
    public void InfoUpgrade_SpendsCoinsAndCards_MovesSlot_ShowsRewardThenLevelUp()
    {
        using var run = Hangar();
        run.Do("tap HangarScreen/Slots/Slot0");
        Assert.Equal("Pistol", Text("InfoUpgradeScreen/Title"));
        Assert.Equal("4/4", Text("InfoUpgradeScreen/Cards/Count"));
        // The price is 200 against the 500 coins a fresh profile holds.
        Assert.Equal("200", Text("InfoUpgradeScreen/Upgrade/Price"));
        Assert.Contains("+2", Text("InfoUpgradeScreen/Params/P0/Value"));

        run.Do("tap InfoUpgradeScreen/Upgrade");
        // The upgrade costs 200 coins (500 → 300) and all four cards (item 11: 4 → 0). It grants
        // upgrade 102 and puts it in the slot in place of 101.
        Assert.Equal(300, User.coins);
        Assert.Equal(0, Count(11));
        Assert.Equal(1, Count(102));
        Assert.Equal(102, User.weaponSlots[0]);
        // The info screen closes and the upgrade reward screen takes its place.
        Assert.False(Shown("InfoUpgradeScreen"));
        Assert.Equal("Level 1", Text("TankUpgradeScreen/OldLevel"));
        Assert.Equal("Level 2", Text("TankUpgradeScreen/NewLevel"));
        // The 20 exp equals the "0 / 20" target a fresh top panel shows, which is why
        // LevelUpScreen follows once the reward screen closes.
        Assert.Equal("20", Text("TankUpgradeScreen/Exp/Value"));
        Assert.Equal("1", Text("TankUpgradeScreen/SkillPoints/Value"));
        // The analytics event goes to the console, so it is checked in GameRun's captured output.
        Assert.Contains("Amplitude: upgrade_weapon {Weapon=Pistol, Upgrade=1}", run.Output);
        // The card bar starts at the old full count and runs down over time; after three seconds
        // it reads 0/4.
        Assert.Equal("4/4", Text("TankUpgradeScreen/Cards"));
        run.Do("wait 3");
        Assert.Equal("0/4", Text("TankUpgradeScreen/Cards"));

        run.Do("tap TankUpgradeScreen/Close");
        Assert.Equal("Level 2", Text("HangarScreen/Slots/Slot0/Level"));
        Assert.True(Shown("LevelUpScreen"));
        run.Do("tap LevelUpScreen/Ok");
        Assert.False(Shown("LevelUpScreen"));
        // Closing LevelUpScreen also removes the Shroud overlay.
        Assert.False(Shown("Shroud"));
    }

    [Fact]
    public void UpgradeLookup_CurrentIsLastOfUnbrokenOwnedRun_NextIsOneAbove()
    {
        using var run = new GameRun().Do("wait 3");
        // The lookups are called on the data service directly, without the UI; the run is never
        // named.
        var db = (IDBDataService)DIContainer.Resolve(typeof(IDBDataService));
        // With only 101 owned, the current level is 101, the next is 102, and there is no previous
        // level.
        Assert.Equal(101, db.GetCurrentWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(102, db.GetNextWeaponUpgradeByWeaponId(101).id);
        Assert.Null(db.GetPrevWeaponUpgradeByWeaponId(101));

        // Owning 102 extends the owned run to 101–102, so current becomes 102, next 103 and
        // previous 101.
        UserDBManager.userInventory.ChangeItemCount(102, 1);
        Assert.Equal(102, db.GetCurrentWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(103, db.GetNextWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(101, db.GetPrevWeaponUpgradeByWeaponId(101).id);
        UserDBManager.userInventory.ChangeItemCount(103, 1);
        // With 103 owned there is no next level, whether looked up by weapon id or by upgrade id.
        Assert.Null(db.GetNextWeaponUpgradeByWeaponId(101));
        Assert.Null(db.GetNextWeaponUpgradeByUpgradeId(103));

        // Not owned at all: level 1 is current. A gap stops the run.
        Assert.Equal(401, db.GetCurrentWeaponUpgradeByWeaponId(401).id);
        // 401 and 403 are owned, but 402 is not. The gap ends the run at 401, so next is 402.
        UserDBManager.userInventory.ChangeItemCount(401, 1);
        UserDBManager.userInventory.ChangeItemCount(403, 1);
        Assert.Equal(401, db.GetCurrentWeaponUpgradeByWeaponId(401).id);
        Assert.Equal(402, db.GetNextWeaponUpgradeByUpgradeId(401).id);
    }

    [Fact]
    public void CardProgress_FullOnlyAtCost_EnablesUpgrade_NoGainsWithoutCards()
    {
        using var run = Hangar();
        // Two cards for slot 2's weapon show as 2/3, so that upgrade costs three.
        UserDBManager.userInventory.AddItem(13, 2);
        run.Do("tap HangarScreen/Slots/Slot2");
        Assert.Equal("2/3", Text("InfoUpgradeScreen/Cards/Count"));
        // Below the cost, Upgrade is disabled and the parameter has no colored gain.
        Assert.Equal("[button disabled]", Describe("InfoUpgradeScreen/Upgrade"));
        Assert.DoesNotContain("color", Text("InfoUpgradeScreen/Params/P0/Value"));

        run.Do("tap InfoUpgradeScreen/Close");
        // The hangar slot shows the same progress as the info screen.
        Assert.Equal("2/3", Text("HangarScreen/Slots/Slot2/Cards/Count"));
        // A third card makes the bar exactly 3/3, which enables Upgrade.
        UserDBManager.userInventory.AddItem(13, 1);
        run.Do("tap HangarScreen/Slots/Slot2");
        Assert.Equal("[button]", Describe("InfoUpgradeScreen/Upgrade"));

        // Not owned, no cards: a bar of 0/0 is not full, so no next-level gains are offered.
        run.Do("tap InfoUpgradeScreen/Close", "tap " + List + "Epic70001");
        // An unowned weapon with no cards opens the info screen without a Use button.
        Assert.Equal("Burst Rifle", Text("InfoUpgradeScreen/Title"));
        Assert.DoesNotContain("color", Text("InfoUpgradeScreen/Params/P0/Value"));
        Assert.False(Shown("InfoUpgradeScreen/Use"));

        // The gain is per shot, as the damage: 8 pellets of 8 become 8 of 9.
        UserDBManager.userInventory.AddItem(12, 4);
        run.Do("tap InfoUpgradeScreen/Close", "tap HangarScreen/Slots/Slot1");
        // 64 is 8 pellets × 8 damage; the next level's 8 × 9 = 72 shows as the green +8.
        Assert.Equal("64<color=#00B226FF>+8</color>", Text("InfoUpgradeScreen/Params/P0/Value"));
        run.Do("tap InfoUpgradeScreen/Upgrade");
        // The reward screen repeats the same base value and gain string.
        Assert.Equal("64<color=#00B226FF>+8</color>", Text("TankUpgradeScreen/Params/P0/Value"));
    }

    [Fact]
    public void UseThenSlotTap_EquipsFreeWeapon_SwapsEquippedOne()
    {
        using var run = Hangar();
        // Owning upgrade 401 makes the Rare8000 entry a weapon that can be equipped but sits in no
        // slot.
        UserDBManager.userInventory.ChangeItemCount(401, 1);
        run.Do("tap HangarScreen/Slots/Slot0", "tap InfoUpgradeScreen/Close");
        // Use puts the hangar into slot picking, marked by an Arrow on the slots.
        run.Do("tap " + List + "Rare8000", "tap InfoUpgradeScreen/Use");
        Assert.True(Shown("HangarScreen/Slots/Slot1/Arrow"));
        run.Do("tap HangarScreen/Slots/Slot1");
        // Tapping slot 1 replaces 201 with 401, and the arrows go away.
        Assert.Equal(new[] { 101, 401, 301 }, User.weaponSlots);
        Assert.False(Shown("HangarScreen/Slots/Slot1/Arrow"));

        // Use on an equipped weapon followed by a tap on another slot swaps the two: 101 and 301
        // trade places.
        run.Do("tap HangarScreen/Slots/Slot0", "tap InfoUpgradeScreen/Use", "tap HangarScreen/Slots/Slot2");
        Assert.Equal(new[] { 301, 401, 101 }, User.weaponSlots);
        // Picking a slot also closes the info screen.
        Assert.False(Shown("InfoUpgradeScreen"));
    }

    [Fact]
    public void Upgrade_WithTooFewCoins_ChangesNothing()
    {
        using var run = Hangar();
        // One coin short of the 200 price.
        User.coins = 199;
        run.Do("tap HangarScreen/Slots/Slot0", "tap InfoUpgradeScreen/Upgrade");
        // Nothing changes: coins, cards, owned upgrades and the slot stay as they were. The info
        // screen stays open and no reward screen opens.
        Assert.Equal(199, User.coins);
        Assert.Equal(4, Count(11));
        Assert.Equal(0, Count(102));
        Assert.Equal(101, User.weaponSlots[0]);
        Assert.True(Shown("InfoUpgradeScreen"));
        Assert.False(Shown("TankUpgradeScreen"));
    }

    /// <summary>
    /// Renders the button state in the same "[button]" and "[button disabled]" form as the Show
    /// dump, based on Button.IsInteractable.
    /// </summary>
    private static string Describe(string path)
    {
        var b = EngineHost.Find(path).GetComponent<Button>();
        return b.IsInteractable() ? "[button]" : "[button disabled]";
    }
}
