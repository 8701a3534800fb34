/*
 * Contract for the player's profile: read-only progress and currency values, settable menu and
 * selection state, inventory and currency changes, and a change event.
 */
using System.Collections.Generic;
using SeltaRia.Core;

public interface IPlayerDataService : IService
{
    List<WeaponRecord> TankRecordsDataList { get; }
    List<int> WeaponList { get; }

    int PlayerLevel { get; }
    int PlayerExp { get; }
    int Coins { get; }
    int Gems { get; }
    int Raiting { get; }

    int SelectedIdLevel { get; set; }
    string PlayerName { get; set; }
    bool IsNewLevel { get; set; }

    List<ItemData> BoxOpenRewardList { get; set; }
    List<int> NewWeaponList { get; }
    List<int> BoxOpenNewTanksList { get; set; }

    ShopTab ShopTab { get; set; }
    MainMenuTab MainMenuTab { get; set; }
    int IdWeaponUpgradeToUse { get; set; }

    /// <summary>
    /// An event holds references to its subscribers, so a subscriber that never unsubscribes stays
    /// reachable for as long as the service does.
    /// </summary>
    event PlayerDataHandler playerDataBinding;

    void SetPlayerWeaponToSlot(int idWeaponUpgrade, int slot);
    void AddItemToInventory(int itemId, int count = 1);
    void UpdatePlayerData();
    void AddCoins(int value);
    void AddGems(int value);
    bool IsEnoughSkillPoints(int skillPoints);

    int Rank { get; }
    int OldRank { get; set; }

    /// <summary>
    /// Picks the currency through MoneyType, whereas AddCoins and AddGems each work on one fixed
    /// currency.
    /// </summary>
    void AddResource(MoneyType type, int count);
    bool IsEnoughCoins(int coins);
    bool IsEnoughGems(int gems);

    int SkillPoints { get; }

    void CheckNewSlots();
}
