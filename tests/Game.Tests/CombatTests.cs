/*
 * Plays an offline match against a bot and checks shots, damage, reloading, spread and abilities.
 * Results are read from objects found with Object.FindObjectOfType and from the text the screen
 * shows. Battle sets Photon's offline mode, joins a room, puts the chosen weapon in the player's
 * properties, loads the level, moves the bot's spawn point and starts the match. The tests then
 * fire through the HUD or straight through the weapon controller, and they advance time with
 * run.Do waits or with EngineHost.Run and Step.
 */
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
    /// The lobby, then the match's level with a local offline room and the weapon chosen; the bot's
    /// spawn point is moved 10 m ahead of ours, and the side choice starts the match (units, GameScreen).
    /// </summary>
    private static GameRun Battle(int idWeaponUpgrade = Pistol)
    {
        var run = new GameRun();
        run.Do("wait 5");
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.JoinRandomRoom();
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable
            { { "ITUC", idWeaponUpgrade }, { "ITUS0", idWeaponUpgrade }, { "ITUS1", 0 }, { "ITUS2", 0 } });
        SceneManager.LoadScene((int)SceneIDType.GAME_LEVEL);
        // A tenth of a second lets the level load, so its spawn points can be found.
        run.Do("wait 0.1");
        EngineHost.Find("SpawnB").transform.position = EngineHost.Find("SpawnA").transform.position + new Vector3(0, 0, 10);
        Dispatch(NotificationType.StartGameWithSide, 0);
        return run.Do("wait 1");
    }

    private static void Dispatch(NotificationType type, object data) =>
        ((INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher))).dispatch(type, data);

    private static IGameService Game => (IGameService)DIContainer.Resolve(typeof(IGameService));

    /// <summary>
    /// The first ObstacleDamageHandler found; this is the bot until a test adds another, and null
    /// once the bot is destroyed.
    /// </summary>
    private static BaseDamageHandler Bot => Object.FindObjectOfType<ObstacleDamageHandler>();

    private static BaseWeaponController Controller => Object.FindObjectOfType<BaseWeaponController>();

    /// <summary>
    /// The weapon in the controller's first slot.
    /// </summary>
    private static BaseWeaponMotor Weapon => Controller.weaponSlots[0].baseWeaponMotor;

    private static int Bullets => Object.FindObjectsOfType<BaseBulletMotor>().Length;

    [Fact]
    public void Battle_FireHitsBot_DamageShownAndBotDiesAtZero()
    {
        using var run = Battle();
        var screen = run.Show();
        Assert.Contains("Ammo \"12\"", screen);
        Assert.Contains("HealthWidget/Body/Name \"Bot\"", screen);

        run.Do("tap GameScreen/HUD/Fire");
        screen = run.Show();
        Assert.Equal(88, Bot.HitPoints);
        Assert.Contains("FlyDamage(Clone)/Text \"-12\"", screen);
        Assert.Contains("Body/Bar/Fill [fill 0.88]", screen);
        Assert.Contains("Ammo \"11\"", screen);

        // Eight more hits make nine hits of 12, which is 108 against 100 hit points; the clip
        // keeps 12 - 9 = 3.
        for (var i = 0; i < 8; i++) run.Do("tap GameScreen/HUD/Fire");
        Assert.True(Bot.HitPoints <= 0);
        Assert.True(Object.FindObjectOfType<bl_AIShooterAgent>().death);
        Assert.Contains("Ammo \"3\"", run.Show());
        Assert.NotNull(EngineHost.Find("GenericParticles"));
        Assert.Equal(GamePhase.GameEnd, Game.GameController.phase);
        run.Do("wait 2");
        Assert.Null(Bot);   // gone after its destroy delay
    }

    [Fact]
    public void Damage_IsModifiedThenBonusedThenArmoured_AndRoundTripsThroughRpcParams()
    {
        var damageParams = new DamageParams { damage = 10, damageMod = 1.5f, damageBonus = 3, armorMod = 0.5f, sourcePhotonViewId = 1001 };
        // 10 × 1.5 = 15, plus the bonus of 3 gives 18, and the armour halves it to 9.
        Assert.Equal(9, BaseDamageHandler.CalculateDamage(damageParams));
        var copy = new DamageParams(damageParams.Serialize());
        Assert.Equal(9, BaseDamageHandler.CalculateDamage(copy));
        Assert.Equal(1001, copy.sourcePhotonViewId);
        // With only damage set, the result is the plain damage.
        Assert.Equal(12, BaseDamageHandler.CalculateDamage(new DamageParams { damage = 12 }));
    }

    [Fact]
    public void Damage_RefusedOutsidePlay_WhenZero_AndAfterDeath()
    {
        using var run = Battle();
        var game = Game;
        var zone = Object.FindObjectOfType<BaseDamageZone>();

        game.GameController.phase = GamePhase.NotStarted;
        zone.Damage(new DamageParams { damage = 50 });
        Assert.Equal(100, Bot.HitPoints);

        game.GameController.phase = GamePhase.Playing;
        // A base damage of 0 is refused even with a bonus, and a modifier of 0 takes 30 down to
        // nothing.
        zone.Damage(new DamageParams { damage = 0, damageBonus = 5 });
        zone.Damage(new DamageParams { damage = 30, damageMod = 0 });
        Assert.Equal(100, Bot.HitPoints);

        zone.armorMod = 2f;
        zone.Damage(new DamageParams { damage = 60 });
        // The zone's armour modifier of 2 doubles 60 to 120, leaving 100 - 120 = -20; the next hit
        // finds the bot dead and changes nothing.
        Assert.Equal(-20, Bot.HitPoints);
        zone.Damage(new DamageParams { damage = 60 });
        Assert.Equal(-20, Bot.HitPoints);
    }

    [Fact]
    public void Weapon_ShotWaitsBetweenShots_LastRoundReloadsClip_FiringWhileReloadingDoesNothing()
    {
        using var run = Battle();
        // The bot steps aside, so that the clip is not spent on ending the match.
        Bot.transform.position += new Vector3(5, 0, 0);
        Controller.Fire();
        Assert.Equal(11, Weapon.Capacity);
        // IsReloading is also true in the wait after a shot, so a second Fire straight away spends
        // nothing.
        Assert.True(Controller.IsReloading());
        Controller.Fire();
        Assert.Equal(11, Weapon.Capacity);
        // 0.35 s covers the pistol's wait between shots.
        EngineHost.Run(0.35f);
        Assert.False(Controller.IsReloading());

        for (var i = 0; i < 11; i++)
        {
            Controller.Fire();
            EngineHost.Run(0.35f);
        }
        Assert.Equal(0, Weapon.Capacity);
        Assert.True(Controller.IsReloading());
        var bullets = Bullets;
        run.Do("tap GameScreen/HUD/Fire");
        Assert.Equal(0, Weapon.Capacity);
        // With the clip empty, the HUD tap fires no bullet.
        Assert.Equal(bullets, Bullets);
        Assert.Contains("Ammo \"RELOAD\"", run.Show());
        EngineHost.Run(0.35f);
        // The same 0.35 s finishes the clip reload here, refilling all 12 rounds.
        Assert.Equal(12, Weapon.Capacity);
        Assert.False(Controller.IsReloading());
    }

    [Fact]
    public void Spread_JumpsOnShotByShootFactor_ThenFallsBackToMinimum()
    {
        using var run = Battle();
        Assert.Equal(1f, Controller.GetCurrentSpread());
        run.Do("tap GameScreen/HUD/Fire");
        // Pistol: 1 + (4 - 1) * 0.5 on the shot; held the next frame, then 3 / 0.8 degrees less per second.
        EngineHost.Step();
        Assert.InRange(Controller.GetCurrentSpread(), 1f, 2.5f);
        Controller.Fire();
        Assert.Equal(2.5f, Controller.GetCurrentSpread(), 3);
        EngineHost.Run(0.2f);
        // 0.2 s less the one frame of 1/30 s in which the spread is held, at 3 / 0.8 = 3.75
        // degrees a second: 2.5 - 0.167 × 3.75 ≈ 1.875.
        Assert.Equal(2.5f - (0.2f - 1f / 30) * 3f / 0.8f, Controller.GetCurrentSpread(), 3);
        EngineHost.Run(0.3f);
        // Another 0.3 s would take off 1.125, more than the 0.875 left, so the spread stops at its
        // minimum of 1.
        Assert.Equal(1f, Controller.GetCurrentSpread());
    }

    [Fact]
    public void Ability_ActivatesFromWidget_ShowsIndicatorForItsDuration_ReloadsBeforeNextUse()
    {
        // SniperRifle: ThroughShot (reload 15 s, 5 s) and Xray (reload 25 s, 8 s).
        using var run = Battle(501);
        var outline = Object.FindObjectOfType<cakeslice.OutlineList>();
        Assert.Contains("Ability1 [button]\n  Icon <Xray>", run.Show());

        run.Do("tap GameScreen/HUD/Abilities/Ability1", "wait 0.3");
        Assert.True(outline.outlineActive);
        var screen = run.Show();
        Assert.Contains("AbilityTimer(Clone)/Text \"8\"", screen);
        // After 0.3 s the indicator reads 8 for the Xray's 8 s, and the ability's reload reads 24.
        Assert.Contains("Timer \"24\"", screen);

        run.Do("tap GameScreen/HUD/Abilities/Ability1");
        // A second tap while the Xray is active adds no second indicator.
        Assert.Single(Object.FindObjectsOfType<ActiveAbilityTimer>());

        run.Do("wait 7");
        Assert.False(outline.outlineActive);
        Assert.Empty(Object.FindObjectsOfType<ActiveAbilityTimer>());
        Assert.Contains("Timer \"17\"", run.Show());

        run.Do("wait 17");
        // Empty Timer texts are removed first, so only a countdown that is still running fails the
        // check.
        Assert.DoesNotContain("Timer \"", run.Show().Replace("Timer \"\"", ""));
        run.Do("tap GameScreen/HUD/Abilities/Ability1");
        Assert.True(outline.outlineActive);
    }

    [Fact]
    public void ThroughShot_FiresWhileReloading_SparesTheClip_AndHitsEveryUnitInLineOnce()
    {
        using var run = Battle();
        // A second bot, armed with the Pistol, 10 m behind the first and on the line of the shot.
        var farBot = PhotonNetwork.Instantiate("Units/Bot", Bot.transform.position + new Vector3(0, 0, 10), Quaternion.identity, 0, new object[] { Pistol })
            .GetComponent<BaseDamageHandler>();
        run.Do("wait 0.2");
        // Bot returns whichever handler is found first, so the near bot is taken as the one that
        // is not farBot.
        var nearBot = Bot == farBot ? Object.FindObjectsOfType<ObstacleDamageHandler>().First(h => h != farBot) : Bot;

        Controller.Fire();
        Assert.True(Controller.IsReloading());
        run.Do("tap GameScreen/HUD/Abilities/Ability0", "wait 1");
        // Pistol 12 damage; the through bullet doubles it.
        Assert.Equal(100 - 12 - 24, nearBot.HitPoints);
        Assert.Equal(100 - 24, farBot.HitPoints);
        Assert.Equal(11, Weapon.Capacity);

        // A wall on the Obstacle layer, without a damage zone, in front: the through bullet passes it.
        var wall = new GameObject("Wall") { layer = CustomLayers.Obstacle };
        wall.AddComponent<BoxCollider>();
        wall.transform.position = nearBot.transform.position + new Vector3(0, 1, -5);
        // Fifteen seconds let the ThroughShot reload before its second use.
        run.Do("wait 15", "tap GameScreen/HUD/Abilities/Ability0", "wait 1");
        Assert.Equal(100 - 12 - 24 - 24, nearBot.HitPoints);
        Assert.Equal(100 - 24 - 24, farBot.HitPoints);
    }
}
