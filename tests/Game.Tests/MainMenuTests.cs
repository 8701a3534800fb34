/*
 * Exercises the main menu through GameRun: name entry, the rate-us prompt, the top panel counters,
 * tabs and cameras, the news version check, lobby chests and persistence. Lobby() types a name on
 * a fresh or given run. Restart() starts a second process on the same profile folder, while
 * ReturnToMenu reloads the menu scene inside one process. This pairing lets the tests tell
 * per-session counts apart from values stored in the profile or PlayerPrefs. Most assertions
 * search the Show() dump, whose lines pair a scene path with a quoted label or a bracketed state.
 */
using System.IO;
using System.Linq;
using Lean.Touch;
using SeltaRia.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Resolved again on each access, so after a restart it reaches the new run's service.
    /// </summary>
    private static IPlayerDataService PlayerData => (IPlayerDataService)DIContainer.Resolve(typeof(IPlayerDataService));

    /// <summary>
    /// Accepts only TextMeshPro labels, unlike the hangar helper; it throws if the path or
    /// component is missing.
    /// </summary>
    private static string Text(string path) => EngineHost.Find(path).GetComponent<TMP_Text>().text;

    private static bool Active(string path) => EngineHost.Find(path) != null;

    /// <summary>
    /// A first start where the player enters a name and reaches the lobby.
    /// </summary>
    private static GameRun Lobby(string name = "Tester", GameRun run = null)
    {
        // Reuses a run whose name dialog is already open, as the first test does after trying the
        // empty and random names.
        run ??= new GameRun();
        // The first wait lets the name dialog appear before typing; the last lets the lobby build
        // after Ok.
        return run.Do("wait 2", "type EnterNameDialog/Input " + name, "tap EnterNameDialog/Ok", "wait 1");
    }

    /// <summary>
    /// MainMenu loaded again in the same session, as after a battle.
    /// </summary>
    private static void ReturnToMenu(GameRun run)
    {
        // Loading by build index keeps the process and its static session state, including the
        // rate-us count that only a new GameRun resets.
        SceneManager.LoadScene((int)SceneIDType.MAIN_MENU);
        run.Do("wait 1");
    }

    [Fact]
    public void NameEntry_EmptyIgnored_RandomFills_OkStoresNameAndBuildsLobby()
    {
        using var run = new GameRun();
        // Ok with an empty input is ignored: the dialog stays up with its placeholder text.
        run.Do("wait 2", "tap EnterNameDialog/Ok");
        Assert.Contains("Enter your name (max 12 chars)...", run.Show());

        run.Do("tap EnterNameDialog/Random");
        // The random name must be a configured name, or the first 12 characters of a longer one.
        var randomName = EngineHost.Find("EnterNameDialog/Input").GetComponent<TMP_InputField>().text;
        Assert.Contains(((RandomNamesSettings)DIContainer.Resolve(typeof(RandomNamesSettings))).names,
            name => name.Length > 12 ? name.Substring(0, 12) == randomName : name == randomName);

        // The typed name replaces the random one in the same dialog.
        Lobby("Alexander", run);
        var screen = run.Show();
        Assert.DoesNotContain("EnterNameDialog", screen);
        Assert.Contains("TopPanel/Player/Name \"Alexander\"", screen);
        // The active tab's own button is disabled, while To Battle is enabled.
        Assert.Contains("MainMenuPanel/Lobby [button disabled]", screen);
        Assert.Contains("BattleScreen/ToBattle [button]", screen);
        Assert.Equal("Alexander", UserDBManager.user.Current.playerName);
        // One weapon model per slot, on the lobby containers; the soldier holds slot 0's.
        foreach (var (weapon, slot) in new[] { ("Pistol", 0), ("Shotgun", 1), ("SMG", 2) })
            Assert.Equal(EngineHost.Find("MainMenu/LobbyWeapon" + slot).transform.position, EngineHost.Find(weapon).transform.position);
        // The soldier model's weapon point holds the Pistol, slot 0's weapon.
        Assert.NotNull(EngineHost.Find("SoldierLobby/WeaponPoint/Pistol"));
    }

    [Fact]
    public void RandomName_IsCutToNameMaxChars()
    {
        using var run = new GameRun();
        run.Do("wait 2");
        ((RandomNamesSettings)DIContainer.Resolve(typeof(RandomNamesSettings))).names = new[] { "CommanderShepardTheSecond" };
        run.Do("tap EnterNameDialog/Random");
        // A 25-character configured name is cut to its first 12 characters.
        Assert.Equal("CommanderShe", EngineHost.Find("EnterNameDialog/Input").GetComponent<TMP_InputField>().text);
    }

    [Fact]
    public void RateUs_ShowsOnThirdMenuStart_LightsStars_FiveStarsOpenStore()
    {
        // The first process only creates a named profile. Counting starts in the restarted
        // process, whose count GameRun resets to zero.
        using var first = Lobby();
        using var run = first.Restart();
        run.Do("wait 2");
        // First menu start of the session: no prompt yet.
        Assert.DoesNotContain("RateUsGame", run.Show());
        ReturnToMenu(run);
        Assert.DoesNotContain("RateUsGame", run.Show());
        ReturnToMenu(run);
        // On the third start the prompt covers the lobby, so BattleScreen is absent from the dump.
        Assert.DoesNotContain("BattleScreen", run.Show());

        run.Do("tap RateUsGame/Please/Yes", "tap RateUsGame/Stars/Star3");
        // A star lights itself and every star below it: star 3 lights 1 to 3 and leaves 4 dark.
        Assert.True(Active("Star3/Gold") && Active("Star1/Gold") && !Active("Star4/Gold"));
        // Five stars then Rate opens the store page, which shows up as an OpenURL line in the
        // captured console output.
        run.Do("tap RateUsGame/Stars/Star5", "tap RateUsGame/Stars/Rate");
        Assert.Contains("OpenURL: market://details?id=com.example.combatassault", run.Output);
        // The rating and this build's version are stored in PlayerPrefs, and the lobby comes back.
        Assert.Equal(5, PlayerPrefs.GetInt(RateUsGame.KeyRate));
        Assert.Equal(Application.version, PlayerPrefs.GetString(RateUsGame.KeyApp));
        Assert.Contains("BattleScreen/ToBattle", run.Show());
    }

    [Fact]
    public void RateUs_FewerStarsClose_StoredRatingSkipsThisVersion_NewVersionAsksAgain()
    {
        using var first = Lobby();
        using var run = first.Restart();
        run.Do("wait 2");
        ReturnToMenu(run);
        ReturnToMenu(run);
        // Two stars then Rate closes without opening the store, yet the rating is still stored.
        run.Do("tap RateUsGame/Please/Yes", "tap RateUsGame/Stars/Star2", "tap RateUsGame/Stars/Rate");
        Assert.DoesNotContain("OpenURL", run.Output);
        Assert.Equal(2, PlayerPrefs.GetInt(RateUsGame.KeyRate));
        Assert.Contains("BattleScreen/ToBattle", run.Show());
        ReturnToMenu(run);
        // Once rated, later menu starts in the session stay quiet.
        Assert.DoesNotContain("RateUsGame", run.Show());

        // A new process on the same profile and stored version also stays quiet on its third
        // start.
        using var sameVersion = run.Restart();
        sameVersion.Do("wait 2");
        ReturnToMenu(sameVersion);
        ReturnToMenu(sameVersion);
        Assert.DoesNotContain("RateUsGame", sameVersion.Show());

        // A stored version other than this build's makes the prompt return on the third start.
        PlayerPrefs.SetString(RateUsGame.KeyApp, "0.9");
        PlayerPrefs.Save();
        using var newVersion = sameVersion.Restart();
        newVersion.Do("wait 2");
        ReturnToMenu(newVersion);
        ReturnToMenu(newVersion);
        Assert.True(Active("RateUsGame/Please"));
    }

    [Fact]
    public void TopPanel_CountsToNewValues_ShowsLevelAndRank_AddCoinsOpensShop()
    {
        using var run = Lobby();
        // The starting values of a fresh profile.
        Assert.Equal("500", Text("TopPanel/Coins/Amount"));
        Assert.Equal("100", Text("TopPanel/Gems/Amount"));
        Assert.Equal("3", Text("TopPanel/SkillPoints/Amount"));
        Assert.Equal("0 / 20", Text("TopPanel/Player/Exp"));

        // Exp, rank and rating are written straight into the record, while coins go through
        // AddResource.
        UserDBManager.user.Current.playerExp = 30;
        UserDBManager.user.Current.playerRank = new SafeInt(3);
        UserDBManager.user.Current.playerRaiting = new SafeInt(120);
        PlayerData.AddResource(MoneyType.Coins, 250);
        run.Do("wait 0.3");
        // After 0.3 s the coins label is still counting, strictly between the old 500 and the new
        // 750.
        var counting = int.Parse(Text("TopPanel/Coins/Amount"));
        Assert.InRange(counting, 501, 749);
        run.Do("wait 2");
        var screen = run.Show();
        Assert.Contains("Amount \"750\"", screen);
        Assert.Contains("Player/Level \"2\"", screen);
        Assert.Contains("Exp \"30 / 60\"", screen);
        // The fill is not 30 / 60 = 0.5. The expected 0.25 equals (30 − 20) / (60 − 20), progress
        // within the span of level 2.
        Assert.Contains("ExpBar [fill 0.25]", screen);
        Assert.Contains("Rank/Icon <Rank3>", screen);
        Assert.Contains("Rank/Text \"Rank 3\"", screen);
        Assert.Contains("Rating \"120\"", screen);

        // The Add button beside gems switches to the Shop tab, disables its tab button and hides
        // the lobby.
        run.Do("tap TopPanel/Gems/Add");
        Assert.Equal(MainMenuTab.Shop, PlayerData.MainMenuTab);
        var shop = run.Show();
        Assert.Contains("MainMenuPanel/Shop [button disabled]", shop);
        Assert.Contains("ShopScreen/BankButton [button disabled]", shop);
        Assert.DoesNotContain("BattleScreen", shop);
    }

    [Fact]
    public void F4_SettlesAWonBetInTheLobby_OnlyInADevelopmentBuild()
    {
        using var run = Lobby();
        // The flag is cleared for one key press and restored in finally, so later commands and
        // tests run as a development build.
        Debug.isDebugBuild = false;
        try { run.Do("key F4"); } finally { Debug.isDebugBuild = true; }
        // Without a development build, F4 settles nothing and the rating stays 0.
        Assert.Equal(0, UserDBManager.user.Current.playerRaiting.GetValue());
        run.Do("key F4", "wait 1");
        // In a development build the won bet is settled: rating 0 → 30, the even-bet win income
        // asserted in the match tests.
        Assert.Contains("Rating \"30\"", run.Show());
    }

    /// <summary>
    /// Reads the enabled flag of one component at a path; it throws if the object or component is
    /// missing.
    /// </summary>
    private static bool Enabled<T>(string path) where T : Behaviour => EngineHost.Find(path).GetComponent<T>().enabled;

    [Fact]
    public void Tabs_OpenTheirScreens_SwitchCamerasAndMoveWeapons()
    {
        using var run = Lobby();
        run.Do("tap MainMenuPanel/Hangar");
        Assert.True(Active("HangarScreen") && !Active("BattleScreen"));
        Assert.Contains("MainMenuPanel/Hangar [button disabled]", run.Show());
        // Hangar swaps the lobby camera for the hangar camera, with pitch-yaw control on and lobby
        // dolly control off.
        Assert.True(Enabled<Camera>("MainMenu/HangarCamera") && !Enabled<Camera>("MainMenu/LobbyCamera"));
        Assert.True(Enabled<LeanPitchYawSmooth>("MainMenu/HangarCamera") && !Enabled<LeanCameraDollySmooth>("MainMenu/LobbyCamera"));
        // Weapon models move to the hangar containers, slot 1's Shotgun to HangarWeapon1.
        Assert.Equal(EngineHost.Find("MainMenu/HangarWeapon1").transform.position, EngineHost.Find("Shotgun").transform.position);

        run.Do("tap MainMenuPanel/Mastery");
        Assert.True(Active("SkillTreeScreen") && !Active("HangarScreen"));
        Assert.Contains("MainMenuPanel/Mastery [button disabled]", run.Show());
        // The chosen tab is also stored in the player data service.
        Assert.Equal(MainMenuTab.Mastery, PlayerData.MainMenuTab);

        run.Do("tap MainMenuPanel/Lobby");
        Assert.True(Active("BattleScreen/ToBattle"));
        // Back in the lobby, the cameras and controls switch back, with pitch-yaw now on the
        // soldier.
        Assert.True(Enabled<Camera>("MainMenu/LobbyCamera") && !Enabled<Camera>("MainMenu/HangarCamera"));
        Assert.True(Enabled<LeanPitchYawSmooth>("MainMenu/SoldierLobby") && !Enabled<LeanPitchYawSmooth>("MainMenu/HangarCamera"));
        Assert.Equal(EngineHost.Find("MainMenu/LobbyWeapon1").transform.position, EngineHost.Find("Shotgun").transform.position);
    }

    [Fact]
    public void NewsReader_ComparesTheLatestVersionInTheProfileWithThisBuild()
    {
        // A fresh profile has no LatestVersion.txt, so the state is unknown.
        using var unknown = new GameRun().Do("wait 2");
        Assert.Equal(NewsReader.CurrentVersionType.unknown, NewsReader.CurrentVersionValid);

        var versionFile = Path.Combine(unknown.ProfilePath, "LatestVersion.txt");
        // This build's version followed by a newline counts as actual, so the trailing newline
        // does not break the comparison.
        File.WriteAllText(versionFile, Application.version + "\n");
        using var actual = unknown.Restart().Do("wait 2");
        Assert.Equal(NewsReader.CurrentVersionType.actual, NewsReader.CurrentVersionValid);
        Assert.DoesNotContain("New update available!", actual.Show());

        // The test expects "1.10" to count as newer than this build, giving earlier and the update
        // notice.
        File.WriteAllText(versionFile, "1.10");
        using var outdated = actual.Restart().Do("wait 2");
        Assert.Equal(NewsReader.CurrentVersionType.earlier, NewsReader.CurrentVersionValid);
        Assert.Contains("New update available!", outdated.Show());
    }

    [Fact]
    public void LobbySlot_ReadyChestOpens_GrantsRewardsAndStartsTheCaseOpening()
    {
        using var run = Lobby();
        // Moving the slot's opening start an hour back and saving makes the chest ready; the short
        // wait lets the lobby refresh its label.
        UserDBManager.user.Current.idChestStartOpenTimeSlot0 = System.DateTime.UtcNow.AddHours(-1);
        UserDBManager.Save();
        run.Do("wait 0.1");
        Assert.Equal("OPEN", Text("BattleScreen/Chests/Slot0/Chest/State"));

        run.Do("tap BattleScreen/Chests/Slot0");
        // 0 in a slot means it is empty.
        Assert.Equal(0, UserDBManager.user.GetChestInSlot(0));
        var rewards = PlayerData.BoxOpenRewardList;
        Assert.NotEmpty(rewards);
        // Only reward entries without an item id (idItem <= 0) and of coin type add to coins, on
        // top of the 500 a fresh profile starts with.
        var coins = rewards.Where(r => r.idItem <= 0 && r.moneyType == MoneyType.Coins).Sum(r => r.count);
        Assert.Equal(500 + coins, UserDBManager.user.Current.coins);
        // Opening plays the case animation through its own camera, and the lobby UI is hidden.
        Assert.True(Active("MainMenu/CaseOpeningAnimation") && Enabled<Camera>("MainMenu/OpenCaseCamera"));
        Assert.False(Active("BattleScreen") || Active("MainMenuPanel"));
    }

    [Fact]
    public void Progress_SurvivesRestart_SecondStartGoesStraightToLobby()
    {
        using var first = Lobby("Keeper");
        // After the restart, 500 + 100 = 600 coins and 100 − 40 = 60 gems are expected.
        PlayerData.AddResource(MoneyType.Coins, 100);
        PlayerData.AddResource(MoneyType.Gems, -40);
        PlayerData.AddItemToInventory(12, 3);
        // Starts an opening timer, which after the restart shows as a running countdown rather
        // than OPEN.
        UserDBManager.user.StartOpenChestInSlot(0);
        // Snapshots taken before the restart, to compare after it.
        var cards = UserDBManager.userInventory.GetItemCount(12);
        var slots = UserDBManager.user.Current.weaponSlots.ToArray();

        using var run = first.Restart();
        run.Do("wait 2");
        var screen = run.Show();
        // A second start on a named profile skips the name dialog.
        Assert.DoesNotContain("EnterNameDialog", screen);
        Assert.Contains("Name \"Keeper\"", screen);
        Assert.Contains("Amount \"600\"", screen);
        Assert.Contains("Amount \"60\"", screen);
        Assert.Matches("^0:[0-3][0-9]$", Text("BattleScreen/Chests/Slot0/Chest/State"));
        Assert.Equal(cards, UserDBManager.userInventory.GetItemCount(12));
        Assert.Equal(slots, UserDBManager.user.Current.weaponSlots.ToArray());
    }
}
