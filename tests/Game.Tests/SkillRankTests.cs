using System.Linq;
using Notifications;
using SeltaRia.Core;
using UI;
using Xunit;

public class SkillRankTests
{
    private static void Dispatch(NotificationType type, object data = null) =>
        ((INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher))).dispatch(type, data);

    private static GameRun Start()
    {
        var run = new GameRun();
        run.Do("wait 5");
        return run;
    }

    private static void Open(GameRun run, ViewName view)
    {
        Dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(view));
        run.Do("wait 0.5");
    }

    private static int Item(string code) => DBManager.skillTreeTable.GetRecordByCode(code).idItem;

    // Job 13: the tree shows the points and the locks; a skill's info shows its values and price; Upgrade buys a level.
    [Fact]
    public void SkillTree_UpgradeRaisesLevelAndSpendsPointsAndCoins()
    {
        using var run = Start();
        Open(run, ViewName.SkillTreeScreen);
        var tree = run.Show();
        Assert.Contains("Amount \"3\"", tree);
        Assert.Contains("SPEND 3 POINTS IN ASSAULT TO UNLOCK SCOUT", tree);

        run.Do("tap assault_damage");
        var info = run.Show();
        Assert.Contains("Rank1 \"RANK 1 / 5\"\n    Amount \"+5%\"", info);
        Assert.Contains("Amount \"+25%\"", info);
        Assert.Contains("SkillPoints \"1\"\n    Coins \"100\"", info);

        run.Do("tap SkillInfoUpgradeScreen/Upgrade", "tap assault_damage");
        info = run.Show();
        Assert.Contains("Bar [fill 0.2]\n    Text \"1 / 5\"", info);
        Assert.Contains("Next \"NEXT RANK\"\n    Amount \"+10%\"", info);
        Assert.Contains("Coins \"150\"", info);
        Assert.Contains("UpgradeFx", info);
        Assert.Equal(400, UserDBManager.user.Current.coins);
        Assert.Equal(2, UserDBManager.user.Current.skillPoints);
        Assert.Equal(1, UserDBManager.userInventory.GetItemCount(Item("assault_damage")));

        var skill = Assert.Single(UserDBManager.userInventory.GetActiveSkills(UserDBManager.userInventory.GetActiveSkillTrees()));
        Assert.Equal((int)SkillType.IncDamage, skill.idSkill);
        Assert.Equal(0.05f, skill.mulParam, 3);
    }
}
