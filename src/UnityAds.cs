using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos over Unity Ads: a placement's Ready flag says whether its ad can be shown,
/// showing it raises AdResult with the outcome.
/// </summary>
public class UnityAds : MonoBehaviour
{
    private const string CaseOpenspeedupPlacement = "caseopenspeedup";

    private static UnityAds _instance;

    public Action<ShowResult> AdResult;

    public static UnityAds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UnityAds").AddComponent<UnityAds>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public bool CaseOpenspeedupReady => Advertisement.IsReady(CaseOpenspeedupPlacement);

    public void CaseOpenspeedup()
    {
        Show(CaseOpenspeedupPlacement);
    }

    private void Show(string placement)
    {
        Advertisement.Show(placement, new ShowOptions { resultCallback = result => AdResult?.Invoke(result) });
    }
}
