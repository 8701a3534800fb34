/*
 * Notification kinds passed to the dispatcher's subscribe, unsubscribe and dispatch calls, grouped
 * by blank lines into login, alerts, dialogs, battle HUD, hangar, case opening, ranks, skills and
 * menu navigation. Values are implicit, so inserting or reordering a member renumbers every member
 * after it.
 */
namespace SeltaRia.Core
{
    /// <summary>
    /// Типы оповещений.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Null is zero, so it is the value of any unset NotificationType field.
        /// </summary>
        Null,

        LoggedIn,
        LoggedOut,

        ShowAlert,

        UIBlockingOperationStart,
        UIBlockingOperationEnd,

        ShowDialog,
        CloseDialog,

        ShowGameResult,
        ShowGameScreen,
        HideGameScreen,

        LobbyRequested,

        DailyBonusGameStart,
        DailyBonusGameEnd,

        PurchaseFailed,
        PurchaseSuccess,

        InboxRefreshed,

        GameAd,

        ShakeCamera,

        SitchToLobbyCamera,
        SitchToHangarCamera,

        InGameNotify,

        NewInGameNotification,
        HealthPointsChange,
        ObjectOutlined,
        DamageHandlerCreated,
        UpdateCapturePoint,
        UpdatePlayerScore,
        DamageTarget,
        UpdateActualTankSpeed,
        UpdateSteerInput,
        UpdateElevatorInput,
        PlayerFire,
        StartGameWithSide,
        ChangePlayerTankForSlot,

        /// <summary>
        /// Containers can also be opened from the shop, through OpenContainerFromShop further down.
        /// </summary>
        OpenContainerFromLobby,

        StartTankItemDrag,
        EndTankItemDrag,

        ScrollHangarItems,

        UseInfoUpgrade,

        UpdateHangarItems,

        ShowEnemyHealthWidget,
        HideEnemyHealthWidget,

        UpdateCaseSlots,
        
        CaseOpeningAnimationStart,
        CaseOpeningRewardCardAnimationEnd,

        CaseOpeningAnimationNextStepStart,
        CaseOpeningAnimationNextStepEnded,

        ResultDialogRewardShow,

        UniversalNotification,

        PlayerCaptureThePoint,

        SetTargetSpreadRandomRotation,

        SitchToInfoUpgradeCamera,

        /// <summary>
        /// RankUpAnimationPreEnd is declared after RankUpAnimationEnd, so its numeric value is
        /// higher despite its name.
        /// </summary>
        RankUpAnimationEnd,
        ShowNextRankInRankUpAnimation,
        RankUpAnimationPreEnd,

        ShowUpdateSkillFx,

        UpdateSkills,

        SwitchToMastery,

        MoveTopMainMenuPanel,
        MoveTopTopPanel,
        
        OpenContainerFromShop,
        SwitchToShop,
        MainMenuReturnFromCaseOpening,
        MainMenuEmulateClick,
        SwitchToNews,
    }
}
