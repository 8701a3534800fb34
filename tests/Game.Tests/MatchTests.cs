using SeltaRia.Core;
using Xunit;

/// <summary>
/// Jobs 15-18: choose level, matchmaking, the match flow and the result; and the rules beneath them.
/// </summary>
public class MatchTests
{
    private static T Resolve<T>() => (T)DIContainer.Resolve(typeof(T));

    private static GameController Game => Resolve<IGameService>().GameController;

    /// <summary>
    /// From the lobby to a running match: To Battle, the weapon pick, side A.
    /// </summary>
    private static GameRun StartMatch(GameRun run)
    {
        run.Do("tap BattleScreen/ToBattle", "wait 3.5", "tap TankChooseScreen/Grid/HangarTanksListItem", "wait 1.5", "tap ChooseSideScreen/SideA");
        return run;
    }

    private static void EndMatch(GameRun run, bool win)
    {
        (win ? Game.BotUnit : Game.PlayerUnit).GetComponent<BaseDamageHandler>().HitPoints = 0;
        run.Do("wait 1.5");
    }

    private static GameRun Lobby()
    {
        var run = new GameRun();
        run.Do("wait 5", "type EnterNameDialog/Input Tester", "tap EnterNameDialog/Ok", "wait 1");
        return run;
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
        Assert.Equal(0, user.GetRaitingIncome(false));
        user.LiquidateBet(true);
        Assert.Equal(30, user.Current.playerRaiting.GetValue());
        Assert.Equal(2, user.Current.playerRank.GetValue());
        Assert.False(user.Current.hasBet);

        user.MakeBet(430);                                     // a stronger enemy: more to win, less to lose
        Assert.Equal(55, user.GetRaitingIncome(true));
        Assert.Equal(-5, user.GetRaitingIncome(false));
        user.LiquidateBet(false);
        Assert.Equal(25, user.Current.playerRaiting.GetValue());
        Assert.Equal(1, user.Current.playerRank.GetValue());
    }

    [Fact]
    public void ArenaChoice_SelectedLevelOnlyWhenTheRankAllowsIt()
    {
        using var run = new GameRun();
        run.Do("wait 5");
        Assert.Equal(3, RenbeNoMultiplayerService.ChooseLevel(3, 6, 1));
        Assert.Equal(6, RenbeNoMultiplayerService.ChooseLevel(3, 6, 4));
        Assert.Equal(4, RenbeNoMultiplayerService.ChooseLevel(4, 6, 2));
        Assert.Equal(3, RenbeNoMultiplayerService.ChooseLevel(5, 6, 1));

        // The room is made for the chosen arena and the player's properties are set.
        Resolve<IPlayerDataService>().SelectedIdLevel = 6;
        Resolve<IRenbeNoMultiplayerService>().JoinRandomRoom(3, 0, 6);
        Assert.Equal(3, PhotonNetwork.room.CustomProperties["level"]);
        var props = PhotonNetwork.player.CustomProperties;
        Assert.Equal(0, props["PR"]);
        Assert.Equal(3, props["TC"]);
        Assert.Equal(new object[] { 101, 201, 301 }, new[] { props["ITUS0"], props["ITUS1"], props["ITUS2"] });
    }

    [Fact]
    public void RewardOnWin_ByRank()
    {
        using var run = new GameRun();
        run.Do("wait 5");
        DBManager.playerRankTable.GetRewardOnWin(1, out MoneyType type, out int count);
        Assert.Equal((MoneyType.Coins, 30), (type, count));
        DBManager.playerRankTable.GetRewardOnWin(8, out type, out count);
        Assert.Equal((MoneyType.Coins, 150), (type, count));
        DBManager.playerRankTable.GetRewardOnWin(9, out type, out count);
        Assert.Equal((MoneyType.None, 0), (type, count));
    }
}
