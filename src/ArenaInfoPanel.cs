/*
 * Handles the arena select button: requests a rewarded video ad, then dispatches a ShowDialog
 * notification opening the level chooser screen.
 */
using Notifications;
using UI;
using UnityEngine;
using SeltaRia.Core;

public class ArenaInfoPanel : DIBehaviour
{

    public void OnSelectArenaButtonClick()
    {
        UnityAds.Instance.ShowRewardedAd(UnityAds.AdsKeysType.videonoskipdoublereward);
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.ChooseLevelScreen, DialogCreationOptions.None, null));
    }
}
