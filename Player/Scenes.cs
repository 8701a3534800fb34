// The scene table: what Unity would load from the game's scene files, created in code.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        GameLevelScenes.Register();
        EngineHost.RegisterScene((int)SceneIDType.PRELOADER, "PRELOADER",
            () => new GameObject("Preloader").AddComponent<Preloader>());
        EngineHost.RegisterScene((int)SceneIDType.MAIN_MENU, "MAIN_MENU",
            () => new GameObject("MainMenu"));
    }
}
