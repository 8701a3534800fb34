/*
 * Runs the main-menu scene. On app initialization it sets the lobby background for the selected
 * level. It then shows the name dialog or the rate-us dialog first if needed, and otherwise goes
 * straight to setup, which spawns one weapon model per slot and shows the menu and top panels.
 * After that, notifications drive everything: each tab switch stores the tab in the player data
 * service, moves both panels and enables only the matching cameras and Lean Touch controllers.
 * Opening a container hides the panels and starts the case animation until a return notification
 * shows them again. A version check can close a long list of views and show an update alert.
 */
using System;
using Lean.Touch;
using UI;
using UI.Dialogs;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;
using Random = UnityEngine.Random;


/// <summary>
/// The onAppInitialized override is the entry point, and every subscribe and dispatch call here
/// goes through the base type. UI is changed only by dispatching notifications, never through
/// direct view references.
/// </summary>
public class MainMenu : DIBehaviour
{
    /// <summary>
    /// The selected level, player name, weapon list and current main menu tab are all read from or
    /// written to this service.
    /// </summary>
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private IDialogsService _dialogsService;

    [SerializeField] private Camera _lobbyCamera;
    [SerializeField] private Camera _hangarCamera;
    [SerializeField] private Camera _upgradeInfoCamera;
    [SerializeField] private Camera _openCaseCamera;

    [SerializeField] private CaseOpeningAnimation _caseOpeningAnimation;

    [SerializeField] private LeanCameraDollySmooth _lobbyLeanCameraDollySmooth;
    [SerializeField] private LeanPitchYawSmooth _hangarLeanPitchYawSmooth;

    /// <summary>
    /// Looks up the LeanPitchYawSmooth on the SoldierLobby and caches it, but only when the
    /// serialized field is unassigned. The null-conditional keeps the lookup from throwing when no
    /// SoldierLobby exists; the field then stays null and is looked up again on the next access.
    /// </summary>
    private LeanPitchYawSmooth GetLobbyLeanPitchYawSmooth
    {
        get
        {
            if (_lobbyLeanPitchYawSmooth == null) _lobbyLeanPitchYawSmooth = GetSoldierLobby?.GetComponent<LeanPitchYawSmooth>();
            return _lobbyLeanPitchYawSmooth;
        }
    }

    public Transform infoUpgradeWeaponPoint;

    /// <summary>
    /// Both arrays are indexed by weapon slot, using the same index as _tankModels, so each needs
    /// at least UserTable.WeaponSlotCount entries.
    /// </summary>
    [SerializeField] private Transform[] _lobbyTankContainer;
    [SerializeField] private Transform[] _hangarTankContainers;
    /// <summary>
    /// Holds one spawned weapon instance per slot and is sized in Init.
    /// </summary>
    private Transform[] _tankModels;

    /// <summary>
    /// The tab lives in the player data service, not in a field, so anything else reading that
    /// service sees the same value. CreateWeapon reads it to choose between hangar and lobby
    /// containers.
    /// </summary>
    public MainMenuTab CurrentMainMenuTab
    {
        get => _playerDataService.MainMenuTab;
        set => _playerDataService.MainMenuTab = value;
    }

    [SerializeField] private MeshRenderer LobbyBgMain;
    [SerializeField] private MeshRenderer LobbyBgGuns;

    private bool _showEnterNameByKey;

    [SerializeField] private LeanPitchYawSmooth _lobbyLeanPitchYawSmooth;

    [SerializeField] private SoldierLobby _soldierLobby;

    /// <summary>
    /// Falls back to a scene-wide FindObjectOfType search when the serialized reference is missing,
    /// and caches the result. It stays null if the scene has no SoldierLobby.
    /// </summary>
    private SoldierLobby GetSoldierLobby
    {
        get
        {
            if (_soldierLobby == null) _soldierLobby = FindObjectOfType<SoldierLobby>();
            return _soldierLobby;
        }
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        // Applies the background for the stored level right away; the event subscription below
        // then handles later level choices.
        InitBg(_playerDataService.SelectedIdLevel);

        // Removing the handler before adding it keeps the static event from holding two copies of
        // InitBg if this method runs again, so a level selection applies the background once
        // rather than twice.
        ChooseLevelScreen.LevelSelected -= InitBg;
        ChooseLevelScreen.LevelSelected += InitBg;


        // Exactly one of three paths runs. An empty name shows the name dialog; otherwise a
        // pending rate-us prompt is shown; otherwise Init runs at once. Both dialog paths call
        // Init from their callbacks, so weapon models and panels appear only after the dialog's
        // callback is invoked.
        if (string.IsNullOrEmpty(_playerDataService.PlayerName))
            ShowEnterNameDialog();
        else if (RateUsGame.ShowRateUs)
            ShowRateUs();
        else Init();


        subscribe(NotificationType.SitchToHangarCamera, OnSwitchToHangarCamera);
        subscribe(NotificationType.SitchToLobbyCamera, OnSwitchToLobbyCamera);

        subscribe(NotificationType.SitchToInfoUpgradeCamera, OnSwitchToInfoUpgradeCamera);

        subscribe(NotificationType.ChangePlayerTankForSlot, OnChangePlayerTankForSlot);

        subscribe(NotificationType.OpenContainerFromLobby, OnOpenContainerFromLobby);
        subscribe(NotificationType.OpenContainerFromShop, OnOpenContainerFromShop);

        subscribe(NotificationType.SwitchToMastery, OnSwitchToMastery);
        subscribe(NotificationType.SwitchToNews, OnSwitchToNews);
        subscribe(NotificationType.SwitchToShop, OnSwitchToShop);

        subscribe(NotificationType.MainMenuReturnFromCaseOpening, OnMainMenuReturnFromCaseOpening);

        // Clearing the static event drops all earlier handlers before ValidVersionApp is added. If
        // the version is already known to be earlier, the alert is shown at once and the method
        // returns without subscribing; otherwise ValidVersionApp waits for the download callback.
        NewsReader.VersionDownloaded = null;
        if (NewsReader.CurrentVersionValid == NewsReader.CurrentVersionType.earlier)
        { 
            ValidVersionApp(NewsReader.CurrentVersionValid);
            return;
        }
        NewsReader.VersionDownloaded += ValidVersionApp;
    }
    /// <summary>
    /// Does nothing unless the version type is earlier. In that case it asks each listed view to
    /// close and then shows an Ok alert whose close delegate leaves the app.
    /// </summary>
    private void ValidVersionApp(NewsReader.CurrentVersionType versionApp)
    {
        if (versionApp == NewsReader.CurrentVersionType.earlier)
        {
            var alert = new Notifications.ShowAlertNotificationParams
            {
                TitleAlignment = TextAnchor.MiddleCenter,
                BodyAlignment = TextAnchor.MiddleCenter,
                AlertType = AlertDialogType.Ok,
                Title = "New update available!",
                Body = "Please update the game to get new content, features and server settings. \n\r" + "\n\r" +
                       "Thanks for playing.\n\r" + "Good luck and have fun! ",
                PositiveButtonText = "Update",
                CloseDelegate = OnCloseAlertVersionDialog
            };
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.BattleScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ShopScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.MainMenuPanel, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TopPanel, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.EnterNameDialog, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.CaseOpeningScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.CasePreviewScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ChooseLevelScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ChooseSideScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TankUpgradeScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.SkillTreeScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.SkillInfoUpgradeScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.GameScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.RateUsGame, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.VersusScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ShopScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.LevelUpScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ShopCasePreviewScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.RanksScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.NewsScreen, true));

            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TankChooseScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.HangarScreen, true));
            dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.LookingForOpponentScreen, true));

            // The alert is dispatched last, after every listed view has been asked to close.
            dispatch(NotificationType.ShowAlert, alert);
        }
    }
    /// <summary>
    /// Runs whatever the alert result is. Dismissing the alert therefore always opens the store URL
    /// and then quits the application.
    /// </summary>
    private void OnCloseAlertVersionDialog(AlertCloseResult result, object payload)
    {      
        Application.OpenURL("market://details?id=com.example.shootergame");
        Application.Quit();
        
    }
    /// <summary>
    /// RateUsClosed, which runs Init, is handed to the dialog inside its Data array; Init runs only
    /// when the dialog invokes that delegate.
    /// </summary>
    private void ShowRateUs()
    {
        var onRateUsClosedDelegate = new object[]
        {
            new OnRateUsClosedDelegate(RateUsClosed)
        };
        var notificationParams =
            Notifications.ShowDialogNotificationParams.Get(ViewName.RateUsGame);
        notificationParams.Data = onRateUsClosedDelegate;
        dispatch(NotificationType.ShowDialog, notificationParams);
    }

    /// <summary>
    /// Searches the level settings in order for the entry whose Scene value, cast to int, equals
    /// sceneId. The first match loads its texture from Resources, assigns it to both lobby
    /// background renderers and stops the search. If nothing matches or the texture fails to load,
    /// the current backgrounds stay as they are. Using .material gives each renderer its own
    /// material instance.
    /// </summary>
    private void InitBg(int sceneId)
    {
        foreach (var line in bl_GameData.Instance.LevelSettings)
        {
            if (sceneId == (int)line.Scene)
            {
                var texture = Resources.Load<Texture>(line.LevelLoadSpritePath);
                if (texture != null)
                {
                    if (LobbyBgMain != null)
                        LobbyBgMain.material.mainTexture = texture;
                    if (LobbyBgGuns != null)
                        LobbyBgGuns.material.mainTexture = texture;
                }

                break;
            }
        }
    }

    /// <summary>
    /// The lambda routes the dialog's callback into OnNameChanged, which in turn runs Init.
    /// </summary>
    private void ShowEnterNameDialog()
    {
        var args = new object[]
        {
            new OnNameChangedDelegate(() => { OnNameChanged(); })
        };
        var notificationParams = Notifications.ShowDialogNotificationParams.Get(ViewName.EnterNameDialog);
        notificationParams.Data = args;
        dispatch(NotificationType.ShowDialog, notificationParams);
    }

    /// <summary>
    /// CheckNewSlots is called on the service before the per-slot weapon models are built from its
    /// WeaponList.
    /// </summary>
    private void Init()
    {
        _playerDataService.CheckNewSlots();

        // The array length equals the slot count, and every slot gets a CreateWeapon call; with
        // three slots, for example, indices 0, 1 and 2.
        _tankModels = new Transform[UserTable.WeaponSlotCount];
        for (var i = 0; i < UserTable.WeaponSlotCount; i++) CreateWeapon(i);

        var showParams = Notifications.ShowDialogNotificationParams.Get(ViewName.MainMenuPanel,
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud);
        dispatch(NotificationType.ShowDialog, showParams);

        var showParams1 = Notifications.ShowDialogNotificationParams.Get(ViewName.TopPanel,
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud);
        dispatch(NotificationType.ShowDialog, showParams1);

        // Init always leaves the menu on the Lobby tab.
        CurrentMainMenuTab = MainMenuTab.Lobby;
    }

    private void OnNameChanged()
    {
        Init();
    }

    private void RateUsClosed()
    {
        Init();
    }

    /// <summary>
    /// The payload must be a boxed int holding the slot index; the unboxing cast throws on any
    /// other type.
    /// </summary>
    private void OnChangePlayerTankForSlot(NotificationType notificationtype, object notificationparams)
    {
        CreateWeapon((int)notificationparams);
    }

    /// <summary>
    /// Rebuilds one slot. It destroys the existing model, then looks up the weapon record by the id
    /// stored at that slot in WeaponList. It loads the prefab from Resources at
    /// Weapons/&lt;prefab&gt;/&lt;prefab&gt; (a prefab named Rifle gives Weapons/Rifle/Rifle) and
    /// instantiates it turned 180 degrees around Y. Finally it snaps the model to that slot's
    /// hangar or lobby container, depending on the stored tab.
    /// </summary>
    private void CreateWeapon(int slotIndex)
    {
        if (_tankModels[slotIndex] != null)
            Destroy(_tankModels[slotIndex].gameObject);

        var weaponUpgradeRecord =
            DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(_playerDataService.WeaponList[slotIndex]);
        // When the record is missing the method returns early: the old model has already been
        // destroyed, but no new one is created.
        if (weaponUpgradeRecord == null) return;
        var resourcesPath = "Weapons/" + weaponUpgradeRecord.weaponPrefab + "/" + weaponUpgradeRecord.weaponPrefab;
        var weaponPrefab = (GameObject)Resources.Load(resourcesPath, typeof(GameObject));
        // The spawn position is only temporary, because the container position and rotation
        // assigned below replace it.
        var instTank = Instantiate(weaponPrefab, Vector3.zero, Quaternion.AngleAxis(180f, Vector3.up));

        _tankModels[slotIndex] = instTank.transform;
        if (CurrentMainMenuTab == MainMenuTab.Hangar)
        {
            _tankModels[slotIndex].position = _hangarTankContainers[slotIndex].position;
            _tankModels[slotIndex].rotation = _hangarTankContainers[slotIndex].rotation;
        }
        else
        {
            _tankModels[slotIndex].position = _lobbyTankContainer[slotIndex].position;
            _tankModels[slotIndex].rotation = _lobbyTankContainer[slotIndex].rotation;
        }

        // Only slot 0's record is passed to the soldier, so the lobby soldier always reflects the
        // first slot.
        if (slotIndex == 0) GetSoldierLobby.InitSoldier(weaponUpgradeRecord);
    }

    /// <summary>
    /// The Shop, Mastery and News handlers change the tab, move both panels and disable all three
    /// camera controllers. They leave the cameras' enabled states as they were.
    /// </summary>
    private void OnSwitchToShop(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Shop;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);

        GetLobbyLeanPitchYawSmooth.enabled = false;
        _lobbyLeanCameraDollySmooth.enabled = false;
        _hangarLeanPitchYawSmooth.enabled = false;
    }

    /// <summary>
    /// Moves every existing model to its lobby container and enables only the lobby camera and both
    /// lobby controllers. It also hides the case animation and disables its Animator.
    /// </summary>
    private void OnSwitchToLobbyCamera(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Lobby;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);

        for (var i = 0; i < _tankModels.Length; i++)
        {
            if (_tankModels[i] == null) continue;

            _tankModels[i].position = _lobbyTankContainer[i].position;
            _tankModels[i].rotation = _lobbyTankContainer[i].rotation;
        }
       
        _lobbyCamera.enabled = true;
        _hangarCamera.enabled = false;
        _openCaseCamera.enabled = false;
        _upgradeInfoCamera.enabled = false;        

        GetLobbyLeanPitchYawSmooth.enabled = true;     
        _lobbyLeanCameraDollySmooth.enabled = true;       
        _hangarLeanPitchYawSmooth.enabled = false;

        // The lobby, hangar and info-upgrade handlers all deactivate the case animation object and
        // disable its Animator, so leaving case opening through any of them hides it.
        _caseOpeningAnimation.gameObject.SetActive(false);
       _caseOpeningAnimation.Animator.enabled = false;
    }

    private void OnSwitchToMastery(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Mastery;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);

        GetLobbyLeanPitchYawSmooth.enabled = false;
        _lobbyLeanCameraDollySmooth.enabled = false;
        _hangarLeanPitchYawSmooth.enabled = false;
    }
    private void OnSwitchToNews(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.News;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);

        GetLobbyLeanPitchYawSmooth.enabled = false;
        _lobbyLeanCameraDollySmooth.enabled = false;
        _hangarLeanPitchYawSmooth.enabled = false;
    }

    /// <summary>
    /// Mirrors the lobby handler but uses the hangar containers and camera, keeping only the hangar
    /// pitch/yaw controller enabled.
    /// </summary>
    private void OnSwitchToHangarCamera(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Hangar;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);

        for (var i = 0; i < _tankModels.Length; i++)
        {
            if (_tankModels[i] == null) continue;
            _tankModels[i].position = _hangarTankContainers[i].position;
            _tankModels[i].rotation = _hangarTankContainers[i].rotation;
        }

        _lobbyCamera.enabled = false;
        _hangarCamera.enabled = true;
        _openCaseCamera.enabled = false;
        _upgradeInfoCamera.enabled = false;       

        GetLobbyLeanPitchYawSmooth.enabled = false;       
        _lobbyLeanCameraDollySmooth.enabled = false;     
        _hangarLeanPitchYawSmooth.enabled = true;

        _caseOpeningAnimation.gameObject.SetActive(false);
        _caseOpeningAnimation.Animator.enabled = false;
    }

    /// <summary>
    /// Enables only the upgrade-info camera and disables all controllers. Unlike the lobby and
    /// hangar handlers, it leaves the weapon models where they are.
    /// </summary>
    private void OnSwitchToInfoUpgradeCamera(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.InfoUpgrade;
        dispatch(NotificationType.MoveTopMainMenuPanel);
        dispatch(NotificationType.MoveTopTopPanel);
      
        _lobbyCamera.enabled = false;
        _hangarCamera.enabled = false;
        _openCaseCamera.enabled = false;
        _upgradeInfoCamera.enabled = true;        

        GetLobbyLeanPitchYawSmooth.enabled = false;      
        _lobbyLeanCameraDollySmooth.enabled = false;      
        _hangarLeanPitchYawSmooth.enabled = false;

        _caseOpeningAnimation.gameObject.SetActive(false);
        _caseOpeningAnimation.Animator.enabled = false;
    }

    /// <summary>
    /// Both entry points store the tab the case was opened from before running the shared
    /// OpenContainer. CreateWeapon later reads that tab to place new models.
    /// </summary>
    private void OnOpenContainerFromLobby(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Lobby;
        OpenContainer(notificationparams);
    }

    private void OnOpenContainerFromShop(NotificationType notificationtype, object notificationparams)
    {
        CurrentMainMenuTab = MainMenuTab.Shop;
        OpenContainer(notificationparams);
    }

    /// <summary>
    /// Enables only the case camera, disables every controller and closes the battle, shop, menu
    /// and top panels. It then activates the animation object and passes the original payload,
    /// unchanged, in CaseOpeningAnimationStart.
    /// </summary>
    private void OpenContainer(object notificationparams)
    {
       
        _lobbyCamera.enabled = false;
        _hangarCamera.enabled = false;
        _openCaseCamera.enabled = true;
        _upgradeInfoCamera.enabled = false;

        GetLobbyLeanPitchYawSmooth.enabled = false;      
        _lobbyLeanCameraDollySmooth.enabled = false;      
        _hangarLeanPitchYawSmooth.enabled = false;

        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.BattleScreen, true));
        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.ShopScreen, true));

        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.MainMenuPanel, true));
        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TopPanel, true));

        _caseOpeningAnimation.gameObject.SetActive(true);

        dispatch(NotificationType.CaseOpeningAnimationStart, notificationparams);
    }

    /// <summary>
    /// Only shows the two panels again; the cameras stay as OpenContainer left them until a switch
    /// notification arrives.
    /// </summary>
    private void OnMainMenuReturnFromCaseOpening(NotificationType notificationtype, object notificationparams)
    {
        ShowMainMenuAndTopPanel();
    }

    /// <summary>
    /// Uses the same show options as Init, with no animation and no shroud.
    /// </summary>
    private void ShowMainMenuAndTopPanel()
    {
        var showParams = Notifications.ShowDialogNotificationParams.Get(ViewName.MainMenuPanel,
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud);
        dispatch(NotificationType.ShowDialog, showParams);

        var showParams1 = Notifications.ShowDialogNotificationParams.Get(ViewName.TopPanel,
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud);
        dispatch(NotificationType.ShowDialog, showParams1);
    }
}
