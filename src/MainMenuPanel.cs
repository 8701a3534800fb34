using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

/// <summary>
/// The main menu's tab bar: Lobby (BattleScreen), Hangar, Shop and Mastery (SkillTreeScreen). A tab
/// closes the other tabs' screens and opens its own, which then asks MainMenu for its camera. The
/// current tab's button is not interactable. MainMenuEmulateClick (object[] { tab, shop tab })
/// opens a tab as if tapped.
/// </summary>
public class MainMenuPanel : BaseDialogController
{
    private static readonly ViewName[] TabScreens =
        { ViewName.BattleScreen, ViewName.HangarScreen, ViewName.ShopScreen, ViewName.SkillTreeScreen };

    [Inject] private IPlayerDataService _playerDataService;

    /// <summary>
    /// Indexed by MainMenuTab: Lobby, Hangar, Shop, Mastery.
    /// </summary>
    [SerializeField] private Button[] _tabButtons;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.MoveTopMainMenuPanel, OnMoveTopMainMenuPanel);
        subscribe(NotificationType.MainMenuEmulateClick, OnMainMenuEmulateClick);
    }

    /// <summary>
    /// Opens the current tab's screen (the lobby at the menu's start, or the tab a case was opened
    /// from) once MainMenu has set the tab in the same frame.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        OpenTab(CurrentTab, null);
    }

    private MainMenuTab CurrentTab
    {
        get
        {
            var tab = _playerDataService.MainMenuTab;
            if (tab == MainMenuTab.InfoUpgrade) return MainMenuTab.Hangar;
            return tab == MainMenuTab.News ? MainMenuTab.Mastery : tab;
        }
    }

    public void OnTabClick(int tab)
    {
        if ((MainMenuTab)tab != CurrentTab)
            OpenTab((MainMenuTab)tab, null);
    }

    private void OpenTab(MainMenuTab tab, object shopTab)
    {
        for (var i = 0; i < TabScreens.Length; i++)
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(TabScreens[i], true));

        var showParams = Notifications.ShowDialogNotificationParams.Get(TabScreens[(int)tab],
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud);
        if (shopTab != null)
            showParams.Data = new object[] { (ShopTab)shopTab };
        _playerDataService.MainMenuTab = tab;
        dispatch(NotificationType.ShowDialog, showParams);
        UpdateTabButtons();
    }

    private void UpdateTabButtons()
    {
        for (var i = 0; i < _tabButtons.Length; i++)
            _tabButtons[i].interactable = i != (int)CurrentTab;
    }

    private void OnMoveTopMainMenuPanel(NotificationType notificationtype, object notificationparams)
    {
        transform.SetAsLastSibling();
        UpdateTabButtons();
    }

    private void OnMainMenuEmulateClick(NotificationType notificationtype, object notificationparams)
    {
        var args = (object[])notificationparams;
        OpenTab((MainMenuTab)args[0], args.Length > 1 ? args[1] : null);
    }
}
