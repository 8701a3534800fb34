using SeltaRia.Core;

/// <summary>
/// Sits on the rank-up Animator's object and turns the clip's events into notifications for
/// RankUpItemAnim and RanksScreenNew.
/// </summary>
public class RankUpAnimationEvents : DIBehaviour
{
    public void ShowNextRankInRankUpAnimation()
    {
        dispatch(NotificationType.ShowNextRankInRankUpAnimation, null);
    }

    public void RankUpAnimationPreEnd()
    {
        dispatch(NotificationType.RankUpAnimationPreEnd, null);
    }
}
