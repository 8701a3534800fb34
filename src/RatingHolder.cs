/*
 * Shows the player's rank badge and rating, refreshing them on every playerDataBinding callback;
 * it subscribes on app initialization and unsubscribes on destroy.
 */
using TMPro;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class RatingHolder : DIBehaviour
{
    [SerializeField]
    private RankItem _rankItem;

    [SerializeField]
    private TextMeshProUGUI _ratingText;

    [Inject]
    private IPlayerDataService _playerDataService;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        _playerDataService.playerDataBinding += Init;
        Init();
    }

    private void Init()
    {
        _rankItem.SetRank(_playerDataService.Rank);
        _ratingText.text = string.Format("{0}", _playerDataService.Raiting);
    }

    protected override void OnDestroy()
    {
        _playerDataService.playerDataBinding -= Init;
    }
}
