// The scene table's match part: LEVEL_LOADER and the four game levels (scenes 3-6), created in code.
using UnityEngine;

public static class GameLevelScenes
{
    public static void Register()
    {
        EngineHost.RegisterScene((int)SceneIDType.LEVEL_LOADER, "LEVEL_LOADER", () => new GameObject("LevelLoader"));
        for (var scene = SceneIDType.GAME_LEVEL; scene <= SceneIDType.GAME_LEVEL4; scene++)
            EngineHost.RegisterScene((int)scene, scene.ToString(), BuildLevel);
    }

    /// <summary>
    /// A level: the battle rig (Levels/Battle: camera, effects, minimap), the match objects
    /// (controller, mode, the shooter kit's room and result holders), the two sides' spawn points
    /// facing each other, and the ground.
    /// </summary>
    private static void BuildLevel()
    {
        var rig = Resources.Load<GameObject>("Levels/Battle");
        if (rig != null)
            Object.Instantiate(rig);
        var level = new GameObject("GameLevel");
        var spawnA = new GameObject("SpawnA").transform;
        spawnA.position = new Vector3(0f, 0f, -20f);
        var spawnB = new GameObject("SpawnB").transform;
        spawnB.position = new Vector3(0f, 0f, 20f);
        spawnB.rotation = Quaternion.Euler(0f, 180f, 0f);

        level.AddComponent<BaseGameMode>();
        level.AddComponent<GameModeManager>();
        level.AddComponent<bl_UIReferences>();
        level.AddComponent<bl_RoomMenu>();
        level.AddComponent<bl_AIMananger>();
        level.AddComponent<GameController>().spawnPoints = new[] { spawnA, spawnB };

        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(100f, 1f, 100f);
        ground.center = new Vector3(0f, -0.5f, 0f);
    }
}
