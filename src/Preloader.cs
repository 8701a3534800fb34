using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SeltaRia.Attributes;
using SeltaRia.Communication;
using SeltaRia.Core;
using SeltaRia.Game;
using SeltaRia.Instructions;
using SeltaRia.Native;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The only object of the PRELOADER scene: shows the loading logo while it registers the settings,
/// builds the DB, brings every subsystem to Running, then loads the main menu. It stays for the
/// whole run as the parent of the subsystems.
/// </summary>
public class Preloader : MonoBehaviour
{
    private const string SETTINGS_PATH = "Settings";
    private const string LOADING_LOGO_VIEW = "Views/LoadingLogo";

    private readonly List<ISubsystem> _subsystems = new List<ISubsystem>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A fresh start forgets what an earlier run registered.
        DIContainer.Reset();
    }

    private IEnumerator Start()
    {
        var loadingLogo = Instantiate(Resources.Load<LoadingLogo>(LOADING_LOGO_VIEW));
        // The logo starts from 0 in its Start, so the steps are reported from the next frame on.
        yield return null;

        var notificationDispatcher = new NotificationDispatcher();
        DIContainer.Register(typeof(INotificationDispatcher), notificationDispatcher);

        registerSettings();
        loadingLogo.SetLoadingProgress(0.1f);
        yield return null;

        DBManager.Init();
        loadingLogo.SetLoadingProgress(0.3f);
        yield return null;

        createSubsystem<CommunicationSubsystem>();
        createSubsystem<NativeSubsystem>();
        createSubsystem<UISubsystem>();
        createSubsystem<GameSubsystem>();
        var services = _subsystems.SelectMany(subsystem => subsystem.getAllServices()).ToList();
        foreach (var service in services)
            registerService(service);
        // Only now is every service registered, so one service can be injected with another.
        foreach (var service in services)
            DIContainer.Inject(service);
        createDialogsRoot();

        foreach (var subsystem in _subsystems)
            subsystem.initialize(notificationDispatcher);
        yield return new VerifySubsystemStatus(SubsystemStatus.Ready, _subsystems);
        loadingLogo.SetLoadingProgress(0.6f);

        foreach (var subsystem in _subsystems)
            subsystem.run();
        yield return new VerifySubsystemStatus(SubsystemStatus.Running, _subsystems);
        yield return new VerifyServiceStatus(ServiceStatus.Running, services);
        loadingLogo.SetLoadingProgress(1f);
        yield return loadingLogo.WaitForProgress();

        DIContainer.SetAppInitialized();
        SceneManager.LoadScene((int)SceneIDType.MAIN_MENU);

        yield return loadingLogo.FadeOut();
        Destroy(loadingLogo.gameObject);
    }

    /// <summary>
    /// Every settings asset, under its own type and its base types below ScriptableObject.
    /// </summary>
    private static void registerSettings()
    {
        foreach (var settings in Resources.LoadAll<ScriptableObject>(SETTINGS_PATH))
        {
            for (var type = settings.GetType(); type != typeof(ScriptableObject); type = type.BaseType)
                DIContainer.Register(type, settings);
        }
    }

    /// <summary>
    /// Under its own type, every interface it has that extends IService, and its aliases.
    /// </summary>
    private static void registerService(IService service)
    {
        var type = service.GetType();
        DIContainer.Register(type, service);
        foreach (var serviceInterface in type.GetInterfaces())
        {
            if (serviceInterface != typeof(IService) && typeof(IService).IsAssignableFrom(serviceInterface))
                DIContainer.Register(serviceInterface, service);
        }
        foreach (InjectionAliasAttribute alias in type.GetCustomAttributes(typeof(InjectionAliasAttribute), true))
            DIContainer.Register(alias.AliasType, service);
    }

    private void createSubsystem<T>() where T : Subsystem
    {
        var subsystemObject = new GameObject(typeof(T).Name);
        subsystemObject.transform.SetParent(transform, false);
        _subsystems.Add(subsystemObject.AddComponent<T>());
    }

    /// <summary>
    /// "UI" kept across scenes, its "Dialogs" child the size of the screen; a blocking operation
    /// locks all of "UI".
    /// </summary>
    private static void createDialogsRoot()
    {
        var ui = new GameObject("UI", typeof(RectTransform));
        DontDestroyOnLoad(ui);
        var dialogs = new GameObject("Dialogs", typeof(RectTransform));
        dialogs.transform.SetParent(ui.transform, false);
        ((RectTransform)dialogs.transform).sizeDelta = new Vector2(Screen.width, Screen.height);

        ((IDialogsService)DIContainer.Resolve(typeof(IDialogsService)))
            .setDialogsRootTransform(dialogs.transform)
            .setLockerRootTransform(ui.transform);
    }
}
