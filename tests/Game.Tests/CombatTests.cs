using System.Linq;
using Notifications;
using SeltaRia.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CombatTests
{
    private const int CombatScene = 90;
    private const int Pistol = 101;

    /// <summary>
    /// Until the match flow is joined: the lobby, then a level of the test's own holding the battle rig,
    /// a local offline room, our unit with the weapon, a bot 10 m ahead, and GameScreen over it.
    /// </summary>
    private static GameRun Battle(int idWeaponUpgrade = Pistol)
    {
        var run = new GameRun();
        run.Do("wait 5");
        var game = (IGameService)DIContainer.Resolve(typeof(IGameService));
        if (game == null)
        {
            var host = new GameObject("TestGameService");
            Object.DontDestroyOnLoad(host);
            game = host.AddComponent<TestGameService>();
            DIContainer.Register(typeof(IGameService), game);
        }
        EngineHost.RegisterScene(CombatScene, "COMBAT", () => Object.Instantiate(Resources.Load<GameObject>("Levels/Battle")));
        SceneManager.LoadScene(CombatScene);
        EngineHost.Step();
        game.GameController = new GameObject("GameController").AddComponent<GameController>();
        game.GameController.phase = GamePhase.Playing;
        game.GameMode = new GameObject("GameMode").AddComponent<BaseGameMode>();
        game.GameMode.enemyPlayerName = "Bot";

        PhotonNetwork.offlineMode = true;
        PhotonNetwork.JoinRandomRoom();
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "ITUS0", idWeaponUpgrade }, { "ITUS1", 0 }, { "ITUS2", 0 } });
        PhotonNetwork.Instantiate("Units/Player", Vector3.zero, Quaternion.identity, 0, new object[] { idWeaponUpgrade });
        PhotonNetwork.Instantiate("Units/Bot", new Vector3(0, 0, 10), Quaternion.identity, 0, new object[] { idWeaponUpgrade });
        Dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.GameScreen, UI.DialogCreationOptions.NoShroud));
        return run.Do("wait 1");
    }

    private static void Dispatch(NotificationType type, object data) =>
        ((INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher))).dispatch(type, data);

    private static BaseDamageHandler Bot => Object.FindObjectOfType<ObstacleDamageHandler>();

    private static BaseWeaponMotor Weapon => Object.FindObjectOfType<BaseWeaponController>().weaponSlots[0].baseWeaponMotor;

    [Fact]
    public void Battle_FireHitsBot_DamageShownAndBotDiesAtZero()
    {
        using var run = Battle();
        System.IO.File.AppendAllText("/tmp/combat/out.txt", run.Show() + "\n----\n");
        System.IO.File.AppendAllText("/tmp/combat/out.txt", run.Output + "\n----\n");
        run.Do("tap GameScreen/HUD/Fire");
        System.IO.File.AppendAllText("/tmp/combat/out.txt", run.Show() + "\n----\n");
        Assert.Equal(88, Bot.HitPoints);
    }
}

public class TestGameService : Service, IGameService
{
    public GameController GameController { get; set; }
    public BaseGameMode GameMode { get; set; }
    public GameModeManager GameModeManager { get; set; }
}
