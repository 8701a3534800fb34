using SeltaRia.Attributes;
using SeltaRia.Core;
using UnityEngine;

/// <summary>
/// Sets up the running match's mode from the room (mode number, the opponent's name, "Bot" when
/// alone) and publishes it in the game service while the level lives.
/// </summary>
public class GameModeManager : DIBehaviour
{
    [Inject] private IGameService _gameService;

    public BaseGameMode CurrentMode { get; private set; }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        CurrentMode = GetComponent<BaseGameMode>() ?? gameObject.AddComponent<BaseGameMode>();
        if (PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties["mode"] is int mode)
            CurrentMode.mode = (GameMode)mode;
        CurrentMode.enemyPlayerName = PhotonNetwork.otherPlayers.Length > 0 ? PhotonNetwork.otherPlayers[0].NickName : "Bot";
        _gameService.GameModeManager = this;
        _gameService.GameMode = CurrentMode;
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
