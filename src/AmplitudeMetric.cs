/*
 * Forwards game-progress and purchase events to the Amplitude analytics SDK by overriding the
 * BaseMetric hooks. Init must run first, because every other method calls through the cached
 * _amplitude instance. Each hook sends some mix of a named event with a small property dictionary
 * and a user-property update. addUserProperty adds to a counter, setUserProperty overwrites the
 * current value, setOnceUserProperty keeps only the first value, and appendUserProperty grows a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SeltaRia.Core;

public class AmplitudeMetric : BaseMetric
{
    /// <summary>
    /// Cached SDK singleton; it stays null until Init runs, so calling any other override earlier
    /// throws a NullReferenceException.
    /// </summary>
    private Amplitude _amplitude;

    public override void Init()
    {
        _amplitude = Amplitude.Instance;

        // Logging and session tracking are configured before init is called with the project key.
        _amplitude.logging = true;
        _amplitude.trackSessionEvents(true);
        _amplitude.init("AMPLITUDE_API_KEY");
    }

    public override void BuyChestInShop(string chestName)
    {
        var eventProperties = new Dictionary<string, object> {{"Chest", chestName}};
        _amplitude.logEvent("buy_chest_in_shop", eventProperties);

        // Adds 1 on every purchase, so the property is a running total rather than the latest
        // value.
        _amplitude.addUserProperty("buy_chest_in_shop_count", 1);
    }

    public override void Revenue(string productId, int count, float cost)
    {
        _amplitude.logRevenue(productId, count, cost);
        // The per-product counter grows by count; for example, two calls with count 3 for the same
        // productId leave user_product_<id> at 6.
        _amplitude.addUserProperty("user_product_" + productId, count);
        
        var eventProperties = new Dictionary<string, object> { { "ProductId", productId } };
        _amplitude.logEvent("inapp_product", eventProperties);
    }

    public override void GetNewWeapon(string weaponName)
    {
        var eventProperties = new Dictionary<string, object> {{"Weapon", weaponName}};
        _amplitude.logEvent("get_new_weapon", eventProperties);

        _amplitude.addUserProperty("user_weapon_count", 1);

        var newWeaponList = new List<string>();
        newWeaponList.Add(weaponName);
        // Appending adds the single new name to the existing list property instead of replacing
        // it.
        _amplitude.appendUserProperty("user_weapon_list", newWeaponList);
    }

    public override void UpgradeWeapon(string weaponName, int levelUpgrade)
    {
        var eventProperties = new Dictionary<string, object>
        {
            {"Weapon", weaponName},
            {"Upgrade", levelUpgrade}
        };
        _amplitude.logEvent("upgrade_weapon", eventProperties);

        _amplitude.addUserProperty("user_upgrade_weapon_count", 1);

        var newWeaponList = new List<string>();
        // Entries join the weapon name, "Up" and the level; for example, "Sword" upgraded to 3
        // gives "SwordUp3".
        newWeaponList.Add(weaponName + "Up" + levelUpgrade);
        _amplitude.appendUserProperty("user_upgrade_list", newWeaponList);
    }

    public override void SetUserFirstLoginDate()
    {
        // setOnce keeps the first stored date, so later calls only log the event again. The
        // property is local today in the invariant culture, while the event's Date is UTC now in
        // the current culture's short format.
        _amplitude.setOnceUserProperty("first_login_date", DateTime.Today.ToString(CultureInfo.InvariantCulture));
        var eventProperties = new Dictionary<string, object> {{"Date", DateTime.UtcNow.ToShortDateString()}};
        _amplitude.logEvent("first_login_date", eventProperties);
    }

    public override void SetUserLastLoginDate()
    {
        // Overwritten on every call, unlike first_login_date.
        _amplitude.setUserProperty("last_login_date", DateTime.Today.ToString(CultureInfo.InvariantCulture));
        var eventProperties = new Dictionary<string, object> {{"Date", DateTime.UtcNow.ToShortDateString()}};
        _amplitude.logEvent("last_login_date", eventProperties);
    }

    public override void SetUserLevel(int level)
    {
        _amplitude.setUserProperty("user_level", level);
        var eventProperties = new Dictionary<string, object> {{"Level", level}};
        _amplitude.logEvent("user_level", eventProperties);
    }

    public override void SetUserExp(int exp)
    {
        _amplitude.setUserProperty("user_exp", exp);
        var eventProperties = new Dictionary<string, object> {{"Exp", exp}};
        _amplitude.logEvent("user_exp", eventProperties);
    }

    public override void SetUserRaiting(int raiting)
    {
        _amplitude.setUserProperty("user_raiting", raiting);
        var eventProperties = new Dictionary<string, object> {{"Raiting", raiting}};
        _amplitude.logEvent("user_raiting", eventProperties);
    }

    public override void SetUserRank(int rank)
    {
        _amplitude.setUserProperty("user_rank", rank);
        var eventProperties = new Dictionary<string, object> {{"Rank", rank}};
        _amplitude.logEvent("user_rank", eventProperties);
    }

    public override void AddMatch(int count)
    {
        // Stores count as an absolute value, so the property holds whatever total the caller
        // passes rather than adding to it.
        _amplitude.setUserProperty("user_match", count);
        var eventProperties = new Dictionary<string, object> {{"MatchCount", count}};
        _amplitude.logEvent("user_match", eventProperties);
    }

    public override void AddEnterMatch(int count)
    {
        _amplitude.setUserProperty("user_enter_match", count);
        var eventProperties = new Dictionary<string, object> {{"MatchEnterCount", count}};
        _amplitude.logEvent("user_enter_match", eventProperties);
    }

    public override void AddVictory(string arena, int count)
    {
        _amplitude.setUserProperty("user_victory", count);
        var eventProperties = new Dictionary<string, object> {{"VictoryCount", count}};
        _amplitude.logEvent("user_victory", eventProperties);
    }

    /// <summary>
    /// Coin and gem balances are overwritten as absolute values, while the Spent methods below add
    /// to running totals.
    /// </summary>
    public override void SetCoins(int count)
    {
        _amplitude.setUserProperty("user_coins", count);
    }

    public override void SetGems(int count)
    {
        _amplitude.setUserProperty("user_gems", count);
    }

    public override void SpentCoins(int count)
    {
        // Adds count to the spent total; for example, spending 50 and then 30 leaves
        // user_spent_coins at 80.
        _amplitude.addUserProperty("user_spent_coins", count);
    }

    public override void SpentGems(int count)
    {
        _amplitude.addUserProperty("user_spent_gems", count);
    }
}
