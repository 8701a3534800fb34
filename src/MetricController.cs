/*
 * Each call goes out, in order, to the two metric components that Awake adds to this object and
 * initialises. The match, entered-match and victory calls first raise their own stored counter, so
 * metrics receive the new running total rather than a single event; other calls pass their
 * arguments through unchanged. The static instance refers to the MetricController that woke last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics entry point: passes each event on to every metric (Amplitude, AppsFlyer). Match,
/// entered-match and victory totals are counted here, in PlayerPrefs, and sent as running totals.
/// </summary>
public class MetricController : MonoBehaviour
{
    private const string MATCH_COUNT_KEY = "MetricMatchCount";
    private const string ENTER_MATCH_COUNT_KEY = "MetricEnterMatchCount";
    private const string VICTORY_COUNT_KEY = "MetricVictoryCount";

    public static MetricController instance;

    private readonly List<BaseMetric> _metrics = new List<BaseMetric>();

    private void Awake()
    {
        instance = this;
        _metrics.Add(gameObject.AddComponent<AmplitudeMetric>());
        _metrics.Add(gameObject.AddComponent<AppsFlyerMetric>());
        foreach (var metric in _metrics)
            metric.Init();
    }

    public void BuyChestInShop(string chestName)
    {
        foreach (var metric in _metrics)
            metric.BuyChestInShop(chestName);
    }

    public void Revenue(string productId, int count, float cost)
    {
        foreach (var metric in _metrics)
            metric.Revenue(productId, count, cost);
    }

    public void UpgradeWeapon(string weaponName, int levelUpgrade)
    {
        foreach (var metric in _metrics)
            metric.UpgradeWeapon(weaponName, levelUpgrade);
    }

    public void SpentCoins(int count)
    {
        foreach (var metric in _metrics)
            metric.SpentCoins(count);
    }

    public void SpentGems(int count)
    {
        foreach (var metric in _metrics)
            metric.SpentGems(count);
    }

    /// <summary>
    /// After two earlier recorded matches, the counter becomes 3 and every metric receives 3.
    /// </summary>
    public void AddMatch()
    {
        int count = increment(MATCH_COUNT_KEY);
        foreach (var metric in _metrics)
            metric.AddMatch(count);
    }

    public void AddEnterMatch()
    {
        int count = increment(ENTER_MATCH_COUNT_KEY);
        foreach (var metric in _metrics)
            metric.AddEnterMatch(count);
    }

    public void AddVictory(string arena)
    {
        int count = increment(VICTORY_COUNT_KEY);
        foreach (var metric in _metrics)
            metric.AddVictory(arena, count);
    }

    /// <summary>
    /// Reads the stored value, 0 when the key is absent, and adds one. It writes and saves at once,
    /// so the first call for a key returns 1.
    /// </summary>
    private static int increment(string key)
    {
        int count = PlayerPrefs.GetInt(key, 0) + 1;
        PlayerPrefs.SetInt(key, count);
        PlayerPrefs.Save();
        return count;
    }
}
