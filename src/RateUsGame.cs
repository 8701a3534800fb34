/*
 * A rate-us dialog that first shows a prompt window, then a star picker. The chosen star count is
 * stored in PlayerPrefs together with the app version at the time of rating. The static ShowRateUs
 * property counts queries within a session to decide when the dialog should be offered. Closing
 * runs the callback that was passed in through InitWithData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateUsGame : BaseDialogController
{
    [SerializeField]
    private GameObject _starsWindow;

    [SerializeField]
    private Button _rateButton;

    [SerializeField]
    private GameObject _pleaseRateUsWindow;

    /// <summary>
    /// Callback taken from the first element of the object array passed to InitWithData;
    /// CloseWindow invokes it before closing.
    /// </summary>
    private OnRateUsClosedDelegate OnClosed;

    private static int _count;

    public const string KeyRate = "KeyRate";
    public const string KeyApp = "AppVersion";

    [SerializeField]
    private List<GameObject> _goldStars = new List<GameObject>();

    private int _selectedStar = -1;

    public static int CountToShow = 3;

    private static string _appVersion = string.Empty;

    protected override void onAppInitialized()
    {
        _pleaseRateUsWindow.SetActive(true);
        _starsWindow.SetActive(false);
        foreach (GameObject star in _goldStars)
        {
            star.SetActive(false);
        }
    }

    public override void InitWithData(object data)
    {
        object[] args = data as object[];
        OnClosed = (OnRateUsClosedDelegate)args[0];
    }

    /// <summary>
    /// Trace without a prior rating: the 1st and 2nd queries return false, the 3rd returns true,
    /// and later queries return false because _count has passed CountToShow. With a stored 5, or
    /// any rating made on the current app version, the first query sets _count to CountToShow and
    /// the increment pushes it past, so the property returns false for the rest of the session.
    /// </summary>
    public static bool ShowRateUs
    {
        get
        {
            if (_count == 0)
            {
                int stars = StarValue;
                if (stars != 0)
                {
                    if (stars == 5 || AppVersion == Application.version)
                    {
                        _count = CountToShow;
                    }
                }
            }
            _count++;
            return CountToShow == _count;
        }
    }

    public static int StarValue
    {
        get
        {
            return PlayerPrefs.GetInt(KeyRate, 0);
        }
        set
        {
            PlayerPrefs.SetInt(KeyRate, value);
            PlayerPrefs.Save();
            // Stamping the version lets ShowRateUs suppress the prompt until the app version
            // changes.
            AppVersion = Application.version;
        }
    }

    public static string AppVersion
    {
        get
        {
            // Cached after the first read; the setter writes only to PlayerPrefs and leaves this
            // cache as it was.
            if (string.IsNullOrEmpty(_appVersion))
            {
                _appVersion = PlayerPrefs.GetString(KeyApp, "0");
            }
            return _appVersion;
        }
        set
        {
            PlayerPrefs.SetString(KeyApp, value);
            PlayerPrefs.Save();
        }
    }

    public void StarClick(int index)
    {
        _rateButton.enabled = true;
        _selectedStar = index;
        // Index is the number of stars. For index 3 with 5 stars, stars 0–2 are turned on and
        // stars 3–4 are turned off.
        for (int i = 0; i < index; i++)
        {
            if (i < _goldStars.Count)
            {
                _goldStars[i].SetActive(true);
            }
        }
        if (index < _goldStars.Count)
        {
            for (int i = index; i < _goldStars.Count; i++)
            {
                if (i < _goldStars.Count)
                {
                    _goldStars[i].SetActive(false);
                }
            }
        }
    }

    public void Rate()
    {
        if (_selectedStar == -1)
        {
            return;
        }
        Debug.LogError("Rate=" + _selectedStar);
        StarValue = _selectedStar;
        // Only a 5-star rating goes to the store; any other rating is saved and the dialog closes.
        if (_selectedStar == 5)
        {
            OpenRateUsStore();
            return;
        }
        CloseWindow();
    }

    public void OpenStarsWindow()
    {
        // The rate button stays disabled until StarClick enables it, and Rate also ignores calls
        // while _selectedStar is -1.
        _rateButton.enabled = false;
        _pleaseRateUsWindow.SetActive(false);
        _starsWindow.SetActive(true);
    }

    public void OpenRateUsStore()
    {
        // Stores 5 whatever star was picked, so the store path also suppresses future prompts.
        StarValue = 5;
        CloseWindow();
        Application.OpenURL("market://details?id=com.example.combatassault");
    }

    public void CloseWindow()
    {
        OnClosed.Invoke();
        StartCoroutine(close(false));
    }
}
