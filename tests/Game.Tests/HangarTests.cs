using System.Linq;
using Notifications;
using SeltaRia.Core;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HangarTests
{
    private const string List = "HangarScreen/List/Content/";

    // Fresh profile in the main menu with the hangar open.
    private static GameRun Hangar()
    {
        // The lobby is built once a name is given; the hangar opens from its tab.
        return new GameRun().Do("wait 3", "type EnterNameDialog/Input Tester", "tap EnterNameDialog/Ok", "tap MainMenuPanel/Hangar");
    }

    private static string Text(string path)
    {
        var go = EngineHost.Find(path);
        return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
    }

    private static bool Shown(string path) => EngineHost.Find(path) != null;

    private static UserRecord User => UserDBManager.user.Current;

    private static int Count(int idItem) => UserDBManager.userInventory.GetItemCount(idItem);

    [Fact]
    public void Hangar_ListsOwnedAndRarerFirst_DragOntoSlotSwaps()
    {
        using var run = Hangar();
        var names = EngineHost.Find("HangarScreen/List/Content").GetComponentsInChildren<HangarTanksListItem>().Select(i => i.WeaponRecord.weaponName);
        Assert.Equal(new[] { "SMG", "Pistol", "Shotgun", "Burst Rifle", "Assault Rifle", "Sniper Rifle" }, names);
        Assert.True(Shown(List + "Common10002/Equipped"));
        Assert.True(Shown(List + "Epic70001/NotFound"));
        Assert.Equal("Pistol", Text("HangarScreen/Slots/Slot0/Name"));
        Assert.Equal("4/4", Text("HangarScreen/Slots/Slot0/Cards/Count"));

        run.Do("drag " + List + "Common10002 HangarScreen/Slots/Slot2");

        Assert.Equal(new[] { 301, 201, 101 }, User.weaponSlots);
        Assert.Equal("SMG", Text("HangarScreen/Slots/Slot0/Name"));
        Assert.Equal("Pistol", Text("HangarScreen/Slots/Slot2/Name"));
    }

    [Fact]
    public void UpgradeLookup_CurrentIsLastOfUnbrokenOwnedRun_NextIsOneAbove()
    {
        using var run = new GameRun().Do("wait 3");
        var db = (IDBDataService)DIContainer.Resolve(typeof(IDBDataService));
        Assert.Equal(101, db.GetCurrentWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(102, db.GetNextWeaponUpgradeByWeaponId(101).id);
        Assert.Null(db.GetPrevWeaponUpgradeByWeaponId(101));

        UserDBManager.userInventory.ChangeItemCount(102, 1);
        Assert.Equal(102, db.GetCurrentWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(103, db.GetNextWeaponUpgradeByWeaponId(101).id);
        Assert.Equal(101, db.GetPrevWeaponUpgradeByWeaponId(101).id);
        UserDBManager.userInventory.ChangeItemCount(103, 1);
        Assert.Null(db.GetNextWeaponUpgradeByWeaponId(101));
        Assert.Null(db.GetNextWeaponUpgradeByUpgradeId(103));

        // Not owned at all: level 1 is current. A gap stops the run.
        Assert.Equal(401, db.GetCurrentWeaponUpgradeByWeaponId(401).id);
        UserDBManager.userInventory.ChangeItemCount(401, 1);
        UserDBManager.userInventory.ChangeItemCount(403, 1);
        Assert.Equal(401, db.GetCurrentWeaponUpgradeByWeaponId(401).id);
        Assert.Equal(402, db.GetNextWeaponUpgradeByUpgradeId(401).id);
    }
}
