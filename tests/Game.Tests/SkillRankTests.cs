/*
 * Checks the skill tree and the rank screens of a fresh game, partly through taps on the screens
 * and partly by calling the data tables directly. Start names a new player; SetSkill writes a
 * skill's level into the inventory and dispatches UpdateSkills so open screens redraw; Open shows
 * a view through a ShowDialog notification. Item cuts one node's child lines out of the shown
 * screen text, which makes lock and level states comparable as short strings. A new player has 3
 * skill points and 500 coins, as the first test's assertions show.
 */
using System.Linq;
using Notifications;
using SeltaRia.Core;
using UI;
using Xunit;

public class SkillRankTests
{
    /// <summary>
    /// Resolves a service from DIContainer and casts it; a wrong T fails with an invalid cast.
    /// </summary>
    private static T Get<T>() => (T)DIContainer.Resolve(typeof(T));

    private static GameRun Start()
    {
        var run = new GameRun();
        run.Do("wait 5", "tap Random", "tap Ok", "wait 0.5");
        return run;
    }

    // Opens a screen as the game does, for the rule tests.
    private static void Open(GameRun run, ViewName view)
    {
        Get<INotificationDispatcher>().dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(view));
        // The half-second wait gives the dispatched screen time to appear before the test reads
        // it.
        run.Do("wait 0.5");
    }

    private static SkillTreeRecord Tree(string code) => DBManager.skillTreeTable.GetRecordByCode(code);

    private static void SetSkill(string code, int level)
    {
        var inventory = UserDBManager.userInventory;
        // The count changes by the difference to the wanted level, e.g. from 2 to 0 is a change of
        // -2, so the item ends at exactly level; asking for the current level changes nothing but
        // still dispatches the refresh.
        inventory.ChangeItemCount(Tree(code).idItem, level - inventory.GetItemCount(Tree(code).idItem));
        // UpdateSkills carries no payload; the tests wait briefly after it before reading the
        // redrawn screens.
        Get<INotificationDispatcher>().dispatch(NotificationType.UpdateSkills, null);
    }

    /// <summary>
    /// Finds the first line holding code followed by [button], then keeps each following line
    /// indented by four spaces, trimmed and ending in a semicolon: children Bg, Icon and Lock give
    /// "Bg;Icon;Lock;". A code absent from the screen makes IndexOf return -1 and Substring throw.
    /// </summary>
    private static string Item(string show, string code) =>
        show.Substring(show.IndexOf(code + " [button]")).Split('\n').Skip(1).TakeWhile(l => l.StartsWith("    ")).Aggregate("", (a, l) => a + l.Trim() + ";");

    // Job 13: the tree shows the points and the locks; a skill's info shows its values and price; Upgrade buys a level.
    [Fact]
    public void SkillTree_UpgradeRaisesLevelAndSpendsPointsAndCoins()
    {
        using var run = Start();
        run.Do("tap Mastery");
        var tree = run.Show();
        // A new player starts with 3 skill points; Scout stays locked until 3 points go into
        // Assault, and the locked scout_range shows a Lock child.
        Assert.Contains("Amount \"3\"", tree);
        Assert.Contains("SPEND 3 POINTS IN ASSAULT TO UNLOCK SCOUT", tree);
        Assert.Equal("Bg;Icon;Lock;", Item(tree, "scout_range"));

        run.Do("tap assault_damage");
        var info = run.Show();
        // The info lists each rank's value, +1 per rank up to +5 at rank 5, and the first level's
        // price of 1 skill point and 100 coins.
        Assert.Contains("Rank1 \"RANK 1 / 5\"\n    Amount \"+1\"", info);
        Assert.Contains("RankMax \"MAX RANK 5 / 5\"\n    Amount \"+5\"", info);
        Assert.Contains("SkillPoints \"1\"\n    Coins \"100\"", info);

        // Upgrade spends one point (3 to 2) and 100 coins (500 to 400), plays an effect and sets
        // the item's level to 1 of 5.
        run.Do("tap SkillInfoUpgradeScreen/Upgrade");
        Assert.Contains("Amount \"2\"", run.Show());
        Assert.Contains("UpgradeFx", run.Show());
        Assert.Equal("Bg;Icon;Count/Text \"1 / 5\";", Item(run.Show(), "assault_damage"));
        Assert.Equal(400, UserDBManager.user.Current.coins);
        Assert.Equal(1, UserDBManager.userInventory.GetItemCount(Tree("assault_damage").idItem));

        run.Do("tap assault_damage");
        info = run.Show();
        // At level 1 the bar is 1 / 5 = 0.2 full, and the next rank gives +2 and costs 150 coins.
        Assert.Contains("Bar [fill 0.2]\n    Text \"1 / 5\"", info);
        Assert.Contains("Next \"NEXT RANK\"\n    Amount \"+2\"", info);
        Assert.Contains("Coins \"150\"", info);

        // The one learned skill is damage, added flat: addParam 1 and mulParam 0.
        var skill = Assert.Single(UserDBManager.userInventory.GetActiveSkills(UserDBManager.userInventory.GetActiveSkillTrees()));
        Assert.Equal((int)SkillType.IncDamage, skill.idSkill);
        Assert.Equal((1f, 0f), (skill.addParam, skill.mulParam));

        // The weapon info shows the gain from the learned skill.
        run.Do("tap SkillInfoUpgradeScreen/Close", "tap Hangar", "tap HangarScreen/Slots/Slot0");
        Assert.Contains("Params/P0/Name \"Damage\"", run.Show());
        Assert.Contains("Params/P0/Skill \"1\"", run.Show());
        // Shown per shot: the shotgun's 8 pellets each gain 1.
        run.Do("tap InfoUpgradeScreen/Close", "tap HangarScreen/Slots/Slot1");
        Assert.Contains("Params/P0/Skill \"8\"", run.Show());
    }

    [Fact]
    public void SkillCurves_ValuesAndCostsGrowPerLevel()
    {
        using var run = Start();
        var damage = Tree("assault_damage");
        // Each level costs 1.5 times the last unrounded cost, rounded to a whole coin: 225 × 1.5 =
        // 337.5 shows 338, and 337.5 × 1.5 = 506.25 shows 506, so rounding is not carried forward.
        Assert.Equal(new[] { 100, 150, 225, 338, 506 }, Enumerable.Range(0, 5).Select(damage.GetMoneyCost));
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Enumerable.Range(0, 5).Select(damage.GetSkillPointCost));

        var range = DBManager.skillTable.GetRecordsBySkillTree(Tree("scout_range").id).Single();
        // Level 0 shows +0%; from level 1 the range gain starts at 10% and rises 5% a level. The
        // clip gain is 2 per level: +2 at level 1, +10 at level 5.
        Assert.Equal(new[] { "+0%", "+10%", "+15%", "+20%", "+25%", "+30%" }, Enumerable.Range(0, 6).Select(range.GetStringValue));
        var clip = DBManager.skillTable.GetRecordsBySkillTree(Tree("blackops_clip").id).Single();
        Assert.Equal(new[] { "+2", "+10" }, new[] { 1, 5 }.Select(clip.GetStringValue));

        // With progress type 1 the value at level 3 is 0.1 × 1.5 × 1.5 = 0.225; apply type 1 puts
        // it in mulParam and leaves addParam 0.
        var multiply = new SkillRecord(null) { startValue = 0.1f, stepValue = 1.5f, idSkillProgressType = 1, idSkillApplyType = 1 };
        Assert.Equal(0.225f, multiply.GetValue(3), 4);
        var param = new SkillParam(multiply, 3);
        Assert.Equal((0f, 0.225f), (param.addParam, param.mulParam));

        // Each skill's own level and the block sums over its trees.
        SetSkill("assault_damage", 2);
        SetSkill("assault_health", 1);
        SetSkill("scout_range", 4);
        // Levels 2, 1 and 4 sum to 7, and the Assault block sums its two trees to 3; only the
        // three trees with a level above 0 appear in the active list, as id:level pairs.
        Assert.Equal(7, UserDBManager.userInventory.GetSkillCount());
        Assert.Equal(new[] { 3, 4, 0 }, new[] { SkillBlockTypes.Assault, SkillBlockTypes.Scout, SkillBlockTypes.BlackOps }
            .Select(UserDBManager.userInventory.GetBlockSkillCount));
        Assert.Equal("1:2 2:1 4:4", string.Join(" ", UserDBManager.userInventory.GetActiveSkillTrees().Select(t => t.idSkillTree + ":" + t.level)));
    }

    [Fact]
    public void SkillLocks_SpentPointsBlocksAndPlayerLevel()
    {
        using var run = Start();
        Open(run, ViewName.SkillTreeScreen);
        Assert.Equal("Bg;Icon;Lock;", Item(run.Show(), "assault_reload"));
        // Locked by skill points spent at player level 1: the info offers no Upgrade.
        run.Do("tap assault_reload");
        Assert.DoesNotContain("Upgrade [button]", run.Show());
        run.Do("tap SkillInfoUpgradeScreen/Close");

        // Two assault_damage levels unlock assault_reload at 0 of 5, but two Assault levels are
        // not yet enough for Scout.
        SetSkill("assault_damage", 2);
        run.Do("wait 0.1");
        Assert.Equal("Bg;Icon;Count/Text \"0 / 5\";", Item(run.Show(), "assault_reload"));
        Assert.Contains("TO UNLOCK SCOUT", run.Show());

        // The Scout block opens at 3 Assault levels, but its skills wait for player level 2.
        SetSkill("assault_health", 1);
        run.Do("wait 0.1");
        Assert.DoesNotContain("TO UNLOCK SCOUT", run.Show());
        Assert.Equal("Bg;Icon;Lock;", Item(run.Show(), "scout_range"));
        run.Do("tap scout_range");
        var info = run.Show();
        Assert.Contains("Requirements/Title \"REQUIREMENTS\"\n  Requirements/List/Item(Clone)/Text \"Player Level 2\"", info);
        Assert.DoesNotContain("Upgrade [button]", info);
        run.Do("tap SkillInfoUpgradeScreen/Close");

        // 20 experience reaches player level 2, which frees scout_range; SetSkill at level 0
        // leaves the inventory as it is and only dispatches the refresh, after which Black Ops
        // shows its own unlock line.
        UserDBManager.user.Current.playerExp = 20;
        SetSkill("scout_range", 0);
        run.Do("wait 0.1");
        Assert.Equal("Bg;Icon;Count/Text \"0 / 5\";", Item(run.Show(), "scout_range"));
        Assert.Contains("TO UNLOCK BLACK OPS", run.Show());

        // Too few skill points: Upgrade changes nothing and the info stays open.
        UserDBManager.user.Current.skillPoints = 0;
        run.Do("tap scout_range", "tap SkillInfoUpgradeScreen/Upgrade");
        Assert.Contains("SkillInfoUpgradeScreen", run.Show());
        // Neither the level nor the 500 coins move.
        Assert.Equal((0, 500), (UserDBManager.userInventory.GetItemCount(Tree("scout_range").idItem), UserDBManager.user.Current.coins));
    }

    // Job 14: a raised rank plays the rank-up from the old rank to the new, then the list centres on the new rank.
    [Fact]
    public void Ranks_RankUpPlaysThenListCentresOnRank()
    {
        using var run = Start();
        // Rank 3 with OldRank 2 marks a pending rank-up; leaving Mastery for the lobby plays it,
        // showing the old rank's icon first and no rank list yet.
        UserDBManager.user.Current.playerRaiting = new SafeInt(100);
        UserDBManager.user.Current.playerRank = new SafeInt(3);
        Get<IPlayerDataService>().OldRank = 2;
        run.Do("tap Mastery", "tap Lobby");
        var show = run.Show();
        Assert.Contains("RankUp/From \"Rank 2\"\n  RankUp/To \"Rank 3\"\n  RankUp/Rank/Icon <Rank2>", show);
        Assert.DoesNotContain("RankListItem", show);

        // One second in, the icon turns to the new rank; the unlocks follow a second later: third
        // weapon slot, Burst Rifle and the Factory map.
        run.Do("wait 1");
        Assert.Contains("RankUp/Rank/Icon <Rank3>", run.Show());
        Assert.DoesNotContain("NEW MAPS", run.Show());

        run.Do("wait 1");
        show = run.Show();
        Assert.Contains("RankUp/Unlocks/Features/Holder/Text \"Third Weapon Slot\"", show);
        Assert.Contains("Name \"Burst Rifle\"", show);
        Assert.Contains("MapItem(Clone)\n    Name \"Factory\"", show);

        // After the third second the rank-up is gone, the list shows all 8 ranks, item [2] carries
        // the rating 100, and OldRank is cleared to 0.
        run.Do("wait 1");
        show = run.Show();
        Assert.DoesNotContain("RankUp/", show);
        Assert.Equal(8, show.Split('\n').Count(l => l.Contains("/Rank/Index \"Rank ")));
        Assert.Contains("RankListItem(Clone)[2]/Rating/Value \"100\"", show);
        Assert.Equal(0, Get<IPlayerDataService>().OldRank);

        // Only the centred item shows its rating: Right moves to [3] with 200 and [2] loses its
        // rating; dragging from Left to Right moves to [1] with 30.
        run.Do("tap RanksScreen/List/Right", "wait 0.5");
        show = run.Show();
        Assert.Contains("RankListItem(Clone)[3]/Rating/Value \"200\"", show);
        Assert.DoesNotContain("[2]/Rating", show);

        run.Do("drag RanksScreen/List/Left RanksScreen/List/Right", "wait 0.5");
        show = run.Show();
        Assert.Contains("RankListItem(Clone)[1]/Rating/Value \"30\"", show);
        Assert.DoesNotContain("[3]/Rating", show);
    }

    [Fact]
    public void RankUnlocks_EachCardAndMapIsNewAtOneRank()
    {
        using var run = Start();
        // Local helpers name the cards and maps first available at a rank, joined by commas; an
        // empty string means nothing new at that rank.
        string Cards(int rank) => string.Join(",", DBManager.chestPlayerRankTable.GetNewTankCardsOnPlayerRank(rank)
            .Select(id => DBManager.weaponTable.GetRecordByItemId(id).weaponName));
        string Maps(int rank) => string.Join(",", DBManager.gameArenaPlayerRankTable.GetExclusiveGameArenasForPlayerRank(rank)
            .Select(a => DBManager.itemTable.GetRecordById<ItemRecord>(a.idItem).name));
        // Cards open at ranks 1 to 3 and maps at ranks 1 to 4; ranks 5 to 8 add none.
        Assert.Equal(new[] { "Pistol,Shotgun,SMG", "Assault Rifle,Sniper Rifle", "Burst Rifle", "", "", "", "", "" },
            Enumerable.Range(1, 8).Select(Cards));
        Assert.Equal(new[] { "Desert", "Docks", "Factory", "Village", "", "", "", "" }, Enumerable.Range(1, 8).Select(Maps));
        // The arena table's first-commit twin of the card list agrees with the chest table's.
        Assert.All(Enumerable.Range(1, 8), rank => Assert.Equal(DBManager.gameArenaPlayerRankTable.GetNewTankCardsOnPlayerRank(rank),
            DBManager.chestPlayerRankTable.GetNewTankCardsOnPlayerRank(rank)));

        // The rank list item of rank 2 names the slot it opens.
        UserDBManager.user.Current.playerRank = new SafeInt(2);
        Open(run, ViewName.RanksScreen);
        run.Do("wait 1");
        Assert.Contains("[1]/Unlocks/Features/Holder/Text \"Second Tank Slot\"", run.Show());
        // The unsuffixed first item lists no features.
        Assert.DoesNotContain("RankListItem(Clone)/Unlocks/Features", run.Show());
    }
}
