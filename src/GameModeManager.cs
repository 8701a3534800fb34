using SeltaRia.Attributes;
using SeltaRia.Core;
using UnityEngine;

/// <summary>
/// Sets up the running match's mode (the opponent's name, "Bot" when alone) and publishes it in the
/// game service while the level lives.
/// </summary>
public class GameModeManager : DIBehaviour
{
    [Inject] private IGameService _gameService;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        var mode = GetComponent<BaseGameMode>() ?? gameObject.AddComponent<BaseGameMode>();
        mode.enemyPlayerName = PhotonNetwork.otherPlayers.Length > 0 ? PhotonNetwork.otherPlayers[0].NickName : "Bot";
        _gameService.GameModeManager = this;
        _gameService.GameMode = mode;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_gameService != null && _gameService.GameModeManager == this)
        {
            _gameService.GameModeManager = null;
            _gameService.GameMode = null;
        }
    }
}
