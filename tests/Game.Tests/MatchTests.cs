/*
 * Plays matches end to end through GameRun and calls the rating, arena and reward rules directly.
 * Lobby() names the player, StartMatch() goes through To Battle, the weapon pick and side A, and
 * EndMatch() zeroes one unit's hit points to decide the outcome. Each step waits out the timed
 * screens between them. State is checked in the scene dump, in GameController's phase and units,
 * in the network player's and room's custom properties, and in UserDBManager's user record.
 */
using System.Linq;
using System.Reflection;
using SeltaRia.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 15-18: choose level, matchmaking, the match flow and the result; and the rules beneath them.
/// </summary>
public class MatchTests
{
    private static T Resolve<T>() => (T)DIContainer.Resolve(typeof(T));

    /// <summary>
    /// Resolved again on each access, so it follows the controller of the running level.
    /// </summary>
    private static GameController Game => Resolve<IGameService>().GameController;

    /// <summary>
    /// From the lobby to a running match: To Battle, the weapon pick, side A.
    /// </summary>
    private static GameRun StartMatch(GameRun run)
    {
        // 3.5 s lets the versus screen give way to the weapon grid; 1.5 s passes before the side
        // choice.
        run.Do("tap BattleScreen/ToBattle", "wait 3.5", "tap TankChooseScreen/Grid/HangarTanksListItem", "wait 1.5", "tap ChooseSideScreen/SideA");
        return run;
    }

    private static void EndMatch(GameRun run, bool win)
    {
        (win ? Game.BotUnit : Game.PlayerUnit).GetComponent<BaseDamageHandler>().HitPoints = 0;
        // The wait lets the result screen come up.
        run.Do("wait 1.5");
    }

    private static GameRun Lobby()
    {
        var run = new GameRun();
        run.Do("wait 5", "type EnterNameDialog/Input Tester", "tap EnterNameDialog/Ok", "wait 1");
        return run;
    }

    [Fact]
    public void Job15_ChooseLevel_StoresLevelAndChangesLobbyBackground()
    {
        using var run = Lobby();
        run.Do("tap BattleScreen/Arena");
        // The third level button is labeled Factory.
        Assert.Contains("Level3 [button]\n    Name \"Factory\"", run.Show());
        run.Do("tap ChooseLevelScreen/Level3");
        // The stored level id is 5, not the button's index 3.
        Assert.Equal(5, UserDBManager.user.Current.selectedIdLevel);
        // The lobby background's texture follows the choice.
        Assert.Equal("Factory", EngineHost.Find("LobbyBgMain").GetComponent<MeshRenderer>().material.mainTexture.name);
        Assert.DoesNotContain("ChooseLevelScreen", run.Show());
    }

    [Fact]
    public void Job16_ToBattle_VersusScreenBetRoomAndLevel()
    {
        using var run = Lobby();
        run.Do("tap BattleScreen/ToBattle");
        var screen = run.Show();
        Assert.Contains("Map \"Desert\"", screen);
        Assert.Contains("You \"Tester\"", screen);
        Assert.Contains("Enemy \"Bot\"", screen);
        Assert.DoesNotContain("BattleScreen", screen);
        // To Battle places a bet on the user record before the match.
        Assert.True(UserDBManager.user.Current.hasBet);
        Assert.Equal((int)SceneIDType.GAME_LEVEL, run.Scene);
        Assert.Equal("Tester", PhotonNetwork.player.NickName);
        // TC is 3, matching the three equipped slots, which appear as ITUS0–ITUS2 in the arena
        // test.
        Assert.Equal(3, PhotonNetwork.player.CustomProperties["TC"]);
    }

    [Fact]
    public void ToBattle_WithoutConnection_ClosesVersusScreen_AndWorksOnceItIsBack()
    {
        using var run = Lobby();
        run.Do("network off", "tap BattleScreen/ToBattle", "wait 1");
        // Without a connection, the versus screen closes and the menu stays; To Battle works again
        // once the network is back.
        Assert.DoesNotContain("VersusScreen", run.Show());
        run.Do("network on", "tap BattleScreen/ToBattle");
        Assert.Equal((int)SceneIDType.GAME_LEVEL, run.Scene);
    }

    [Fact]
    public void Job17_WeaponThenSideStartsTheMatch()
    {
        using var run = Lobby();
        run.Do("tap BattleScreen/ToBattle", "wait 3.5");
        // The grid holds three entries, so the index [2] exists.
        Assert.Contains("Grid/HangarTanksListItem(Clone)[2] [button]", run.Show());
        Assert.Equal(GamePhase.NotStarted, Game.phase);
        run.Do("tap TankChooseScreen/Grid/HangarTanksListItem[1]", "wait 1.5");
        // Picking entry [1] sets ITUC to 201, the upgrade in slot 1.
        Assert.Equal(201, PhotonNetwork.player.CustomProperties["ITUC"]);
        Assert.Contains("SideB [button]", run.Show());
        run.Do("tap ChooseSideScreen/SideB");
        Assert.Equal(GamePhase.Playing, Game.phase);
        // Side B places the player at (0, 0, 20) and puts the bot on team Delta.
        Assert.Equal(new Vector3(0f, 0f, 20f), Game.PlayerUnit.transform.position);
        Assert.Equal(Team.Delta, Game.BotUnit.GetComponent<bl_AIShooterAgent>().CurrentTeam);
        run.Do("wait 1.5");
        Assert.DoesNotContain("ChooseSideScreen", run.Show());
    }

    [Fact]
    public void Job18_WinShowsResultRewardsAndReturnsToLobby()
    {
        using var run = StartMatch(Lobby());
        EndMatch(run, true);
        Assert.Equal(GamePhase.GameEnd, Game.phase);
        var screen = run.Show();
        Assert.Contains("Result \"VICTORY\"", screen);
        // +30 is the win income of an even bet.
        Assert.Contains("RatingIncome \"+30\"", screen);
        Assert.Contains("EnemyTeam/ScoreRow(Clone)/Name \"Bot\"", screen);
        run.Do("tap ResultScreen/Continue");
        screen = run.Show();
        // Continue opens the rewards page: 40 coins (500 → 540), the settled rating and a case
        // stored in slot 1.
        Assert.Contains("Money \"40\"", screen);
        Assert.Contains("CaseName \"", screen);
        Assert.Equal(540, UserDBManager.user.Current.coins);
        Assert.Equal(30, UserDBManager.user.Current.playerRaiting.GetValue());
        Assert.NotEqual(0, UserDBManager.user.GetChestInSlot(1));

        run.Do("tap ResultScreen/Exit");
        Assert.Equal((int)SceneIDType.MAIN_MENU, run.Scene);
        // Exit leaves the room and loads the menu.
        Assert.Null(PhotonNetwork.room);
        screen = run.Show();
        Assert.Contains("BoxWin/Container/Box <", screen);
        // A rating of 30 gives Rank 2, as in the bet test.
        Assert.Contains("Rank/Text \"Rank 2\"", screen);
        Assert.Contains("RankUp/From \"Rank 1\"\n  RankUp/To \"Rank 2\"", screen);   // the lobby opens the ranks screen with the rank-up
    }

    [Fact]
    public void Result_AllSlotsFull_ChestGreyedAndNotStored()
    {
        using var run = StartMatch(Lobby());
        // Fills slots 1 to 3. Slot 0 already holds a chest on a fresh profile, as the expected
        // array shows.
        for (var slot = 1; slot < 4; slot++) UserDBManager.user.SetChestToSlot(slot, 1);
        EndMatch(run, true);
        run.Do("tap ResultScreen/Continue");
        Assert.Contains("AllSlotsFull \"All chest slots are full\"", run.Show());
        // -1 means no free slot was found, and the stored chests stay unchanged.
        Assert.Equal(-1, ResultDialog.FreeSlot);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { 0, 1, 2, 3 }.Select(UserDBManager.user.GetChestInSlot));
    }

    [Fact]
    public void Result_AutoPickThenTimeUpIsADraw_ALossCostsRatingAndContinueLeaves()
    {
        using var run = Lobby();
        run.Do("tap BattleScreen/ToBattle");
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "TC", 1 } });  // only ITUS0 (101) launched
        // Seeded so that a pick among all three would take the last one.
        typeof(URandom).GetField("_random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(URandom.core, new System.Random(2));
        run.Do("wait 15");  // the weapon is picked when time runs out
        // The auto-pick took 101, the only launched weapon, even though the seed would have picked
        // the last of three.
        Assert.Equal(101, PhotonNetwork.player.CustomProperties["ITUC"]);
        // With a 2 s limit, time runs out with both units alive, which is a draw.
        Resolve<IGameService>().GameMode.timeLimit = 2f;
        run.Do("tap ChooseSideScreen/SideA", "wait 3");
        Assert.Contains("Result \"DRAW\"", run.Show());
        // After the draw the rating is 30, the same as after an even-bet win.
        Assert.Equal(30, UserDBManager.user.Current.playerRaiting.GetValue());
        run.Do("tap ResultScreen/Continue", "tap ResultScreen/Exit");

        StartMatch(run);
        // Ends the match as a loss directly, without touching hit points.
        Game.EndGame(false);
        run.Do("wait 1.5");
        var screen = run.Show();
        Assert.Contains("Result \"DEFEAT\"", screen);
        // The loss amount shows without a sign, and the rating falls from 30 to 0.
        Assert.Contains("RatingIncome \"30\"", screen);
        Assert.Equal(0, UserDBManager.user.Current.playerRaiting.GetValue());
        run.Do("tap ResultScreen/Continue");
        // After a defeat, Continue goes straight back to the menu.
        Assert.Equal((int)SceneIDType.MAIN_MENU, run.Scene);
    }

    [Fact]
    public void Bet_EloRatingRulesAndRankFollowsRating()
    {
        using var run = new GameRun();
        run.Do("wait 5");
        var user = UserDBManager.user;

        Assert.Equal(0, user.GetRaitingIncome(true));          // no bet, no change
        user.LiquidateBet(true);
        Assert.Equal(0, user.Current.playerRaiting.GetValue());

        user.MakeBet(0);                                       // even: +30 / -30, never below 0
        Assert.Equal(30, user.GetRaitingIncome(true));
        // A loss at rating 0 yields 0 instead of −30.
        Assert.Equal(0, user.GetRaitingIncome(false));
        user.LiquidateBet(true);
        Assert.Equal(30, user.Current.playerRaiting.GetValue());
        // A rating of 30 gives rank 2; the bet is cleared once settled.
        Assert.Equal(2, user.Current.playerRank.GetValue());
        Assert.False(user.Current.hasBet);

        user.MakeBet(430);                                     // a stronger enemy: more to win, less to lose
        // These numbers fit the Elo formula with K = 60 and a 400-point gap. The expected score is
        // 1/11, so a win gives 60 × 10/11 ≈ 55 and a loss 60 × 1/11 ≈ 5.
        Assert.Equal(55, user.GetRaitingIncome(true));
        Assert.Equal(-5, user.GetRaitingIncome(false));
        user.LiquidateBet(false);
        Assert.Equal(25, user.Current.playerRaiting.GetValue());
        // Rank follows rating down too: 25 gives rank 1.
        Assert.Equal(1, user.Current.playerRank.GetValue());
    }

    [Fact]
    public void ArenaChoice_SelectedLevelOnlyWhenTheRankAllowsIt()
    {
        using var run = new GameRun();
        run.Do("wait 5");
        // The second argument comes back in only one of the four cases; otherwise a level of 3 or
        // 4 is returned, as asserted.
        Assert.Equal(3, RenbeNoMultiplayerService.ChooseLevel(3, 6, 1));
        Assert.Equal(6, RenbeNoMultiplayerService.ChooseLevel(3, 6, 4));
        Assert.Equal(4, RenbeNoMultiplayerService.ChooseLevel(4, 6, 2));
        Assert.Equal(3, RenbeNoMultiplayerService.ChooseLevel(5, 6, 1));

        // The room is made for the chosen arena and the player's properties are set.
        Resolve<IPlayerDataService>().SelectedIdLevel = 6;
        // With level 6 selected, the room is made with level 3.
        Resolve<IRenbeNoMultiplayerService>().JoinRandomRoom(3, 0, 6);
        Assert.Equal(3, PhotonNetwork.room.CustomProperties["level"]);
        var props = PhotonNetwork.player.CustomProperties;
        Assert.Equal(0, props["PR"]);
        Assert.Equal(3, props["TC"]);
        // The three equipped upgrade ids are published as ITUS0 to ITUS2.
        Assert.Equal(new object[] { 101, 201, 301 }, new[] { props["ITUS0"], props["ITUS1"], props["ITUS2"] });
    }

    [Fact]
    public void RewardOnWin_ByRank()
    {
        using var run = new GameRun();
        run.Do("wait 5");
        // Rank 1 earns 30 coins and rank 8 earns 150; for rank 9 the table returns no reward type
        // and 0.
        DBManager.playerRankTable.GetRewardOnWin(1, out MoneyType type, out int count);
        Assert.Equal((MoneyType.Coins, 30), (type, count));
        DBManager.playerRankTable.GetRewardOnWin(8, out type, out count);
        Assert.Equal((MoneyType.Coins, 150), (type, count));
        DBManager.playerRankTable.GetRewardOnWin(9, out type, out count);
        Assert.Equal((MoneyType.None, 0), (type, count));
    }
}
