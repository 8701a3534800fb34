/// <summary>
/// Names of screen, panel and dialog views; values follow declaration order from ResultScreen at
/// zero, so inserting a member renumbers those after it.
/// </summary>
public enum ViewName {
    ResultScreen,
    BattleScreen,
    GameScreen,
    VersusScreen,
    LookingForOpponentScreen,
    HangarScreen,
    InfoUpgradeScreen,
    MainMenuPanel,
    TopPanel,
    ChooseSideScreen,
    ChooseLevelScreen,
    Alert,
    EnterNameDialog,
    LoadingScreen,
    TankUpgradeScreen,
    TankChooseScreen,
    CasePreviewScreen,
    CaseOpeningScreen,
    NewsScreen,
    RanksScreen,
    SkillInfoUpgradeScreen,
    SkillTreeScreen,
    LevelUpScreen,
    ShopCasePreviewScreen,
    ShopScreen,
    RateUsGame,
}
