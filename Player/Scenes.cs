// The scene table: what Unity would load from the game's scene files, created in code.
using System.Reflection;
using Lean.Touch;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        GameLevelScenes.Register();
        EngineHost.RegisterScene((int)SceneIDType.PRELOADER, "PRELOADER",
            () => new GameObject("Preloader").AddComponent<Preloader>());
        EngineHost.RegisterScene((int)SceneIDType.MAIN_MENU, "MAIN_MENU", BuildMainMenu);
    }

    /// <summary>
    /// MainMenu with its cameras and touch controls, three weapon containers each in the lobby and
    /// the hangar, the lobby soldier, the case opening object and the lobby backgrounds. The root
    /// is wired while inactive, as a scene file is before its Awake.
    /// </summary>
    private static void BuildMainMenu()
    {
        var root = new GameObject("MainMenu");
        root.SetActive(false);
        var menu = root.AddComponent<MainMenu>();

        T Part<T>(string name, Vector3 position, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent ?? root.transform);
            go.transform.position = position;
            return go.AddComponent<T>();
        }
        Transform[] Containers(string name, float z)
        {
            var containers = new Transform[UserTable.WeaponSlotCount];
            for (var i = 0; i < UserTable.WeaponSlotCount; i++)
                containers[i] = Part<Transform>(name + i, new Vector3(2f * (i - 1), 0f, z));
            return containers;
        }

        var lobbyCamera = Part<Camera>("LobbyCamera", Vector3.zero);
        var hangarCamera = Part<Camera>("HangarCamera", new Vector3(0f, 0f, 20f));
        var soldier = Part<SoldierLobby>("SoldierLobby", new Vector3(0f, 0f, 8f));
        var soldierYaw = soldier.gameObject.AddComponent<LeanPitchYawSmooth>();
        Set(soldier, "_weaponPoint", Part<Transform>("WeaponPoint", new Vector3(0.3f, 1.2f, 8f), soldier.transform));

        Set(menu, "_lobbyCamera", lobbyCamera);
        Set(menu, "_hangarCamera", hangarCamera);
        var upgradeInfoCamera = Part<Camera>("UpgradeInfoCamera", new Vector3(0f, 0f, 40f));
        var openCaseCamera = Part<Camera>("OpenCaseCamera", new Vector3(0f, 0f, 60f));
        Set(menu, "_upgradeInfoCamera", upgradeInfoCamera);
        Set(menu, "_openCaseCamera", openCaseCamera);
        // As saved in the scene: only the lobby camera renders until the menu switches.
        hangarCamera.enabled = upgradeInfoCamera.enabled = openCaseCamera.enabled = false;
        Set(menu, "_caseOpeningAnimation", Object.Instantiate(
            Resources.Load<GameObject>("Scenes/CaseOpeningAnimation"), root.transform).GetComponent<CaseOpeningAnimation>());
        Set(menu, "_lobbyLeanCameraDollySmooth", lobbyCamera.gameObject.AddComponent<LeanCameraDollySmooth>());
        Set(menu, "_hangarLeanPitchYawSmooth", hangarCamera.gameObject.AddComponent<LeanPitchYawSmooth>());
        Set(menu, "_lobbyLeanPitchYawSmooth", soldierYaw);
        Set(menu, "_soldierLobby", soldier);
        menu.infoUpgradeWeaponPoint = Part<Transform>("InfoUpgradeWeaponPoint", new Vector3(0f, 0f, 45f));
        Set(menu, "_lobbyTankContainer", Containers("LobbyWeapon", 5f));
        Set(menu, "_hangarTankContainers", Containers("HangarWeapon", 25f));
        Set(menu, "LobbyBgMain", Part<MeshRenderer>("LobbyBgMain", new Vector3(0f, 0f, 12f)));
        Set(menu, "LobbyBgGuns", Part<MeshRenderer>("LobbyBgGuns", new Vector3(0f, 0f, 11f)));

        root.SetActive(true);
    }

    private static void Set(Component target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(target, value);
    }
}
