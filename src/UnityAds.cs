using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos through Unity Ads, one placement per reward. The result of a shown ad goes to
/// AdResult; its subscribers detach themselves. An ad that is not ready is not shown.
/// </summary>
public class UnityAds : MonoBehaviour
{
    /// <summary>
    /// Placement ids as set up in the Unity Ads dashboard.
    /// </summary>
    public enum AdsKeysType
    {
        videonoskipdoublereward,
        freegold,
        weaponshop,
        caseopenspeedup,
        backtolobby,
    }

    private const string GAME_ID = "UNITY_ADS_GAME_ID";

    public static UnityAds Instance { get; private set; }

    public Action<ShowResult> AdResult;

    /// <summary>
    /// Weapon-shop ads asked for since the last weapon-shop reward.
    /// </summary>
    public int LastShowWeaponShop;

    public bool FreeGoldReady => isReady(AdsKeysType.freegold);
    public bool WeaponShopReady => isReady(AdsKeysType.weaponshop);
    public bool CaseOpenspeedupReady => isReady(AdsKeysType.caseopenspeedup);
    public bool DoubleRewardReady => isReady(AdsKeysType.videonoskipdoublereward);

    private void Awake()
    {
        Instance = this;
        Advertisement.Initialize(GAME_ID);
    }

    public void FreeGold()
    {
        ShowRewardedAd(AdsKeysType.freegold);
    }

    public void WeaponShop()
    {
        LastShowWeaponShop++;
        ShowRewardedAd(AdsKeysType.weaponshop);
    }

    public void CaseOpenspeedup()
    {
        ShowRewardedAd(AdsKeysType.caseopenspeedup);
    }

    public void DoubleReward()
    {
        ShowRewardedAd(AdsKeysType.videonoskipdoublereward);
    }

    public void BackToLobby()
    {
        ShowRewardedAd(AdsKeysType.backtolobby);
    }

    /// <summary>
    /// An ad that is not ready is reported as Failed, so a waiting subscriber still gets its answer.
    /// </summary>
    public void ShowRewardedAd(AdsKeysType key)
    {
        if (!isReady(key))
        {
            AdResult?.Invoke(ShowResult.Failed);
            return;
        }

        Advertisement.Show(key.ToString(), new ShowOptions { resultCallback = onAdResult });
    }

    private void onAdResult(ShowResult showResult)
    {
        Debug.Log("UnityAds: " + showResult);
        AdResult?.Invoke(showResult);
    }

    private static bool isReady(AdsKeysType key)
    {
        return Advertisement.isInitialized && Advertisement.IsReady(key.ToString());
    }
}
