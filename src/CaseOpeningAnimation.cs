using UnityEngine;
using UI;
using SeltaRia.Core;

/// <summary>
/// The chest opening scene object of the main menu; MainMenu shows it for a case opening and turns
/// it and its Animator off on every camera switch. CaseOpeningAnimationStart plays the "open" clip
/// and CaseOpeningAnimationNextStepStart the "nextStep" clip; the clips' events call the public
/// methods below, which open CaseOpeningScreen and report the ends of the card and next-step
/// animations. The card animator of CaseOpeningScreen carries one too, as the receiver of its
/// own clip events.
/// </summary>
public class CaseOpeningAnimation : DIBehaviour
{
    [SerializeField] private Animator _animator;

    public Animator Animator => _animator;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.CaseOpeningAnimationStart, OnCaseOpeningAnimationStart);
        subscribe(NotificationType.CaseOpeningAnimationNextStepStart, OnCaseOpeningAnimationNextStepStart);
    }

    private void OnCaseOpeningAnimationStart(NotificationType notificationType, object notificationParams)
    {
        Play("open");
    }

    private void OnCaseOpeningAnimationNextStepStart(NotificationType notificationType, object notificationParams)
    {
        Play("nextStep");
    }

    /// <summary>
    /// A clip plays only on an active object; MainMenu switches the Animator off when it leaves the
    /// case view, so it is switched on again here.
    /// </summary>
    private void Play(string trigger)
    {
        if (!isActiveAndEnabled || _animator == null)
            return;

        _animator.enabled = true;
        _animator.SetTrigger(trigger);
    }

    //////////////////////////////////////////////////
    //	Clip events.
    // ////////////////////////////////////////////////

    public void ShowCaseOpeningScreen()
    {
        dispatch(NotificationType.ShowDialog, Notifications.ShowDialogNotificationParams.Get(ViewName.CaseOpeningScreen,
            DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud));
    }

    public void RewardCardAnimationEnd()
    {
        dispatch(NotificationType.CaseOpeningRewardCardAnimationEnd);
    }

    public void NextStepEnded()
    {
        dispatch(NotificationType.CaseOpeningAnimationNextStepEnded);
    }
}
