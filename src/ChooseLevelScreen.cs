/*
 * Offers one button per level: each stores its scene id in the player data service, raises the
 * static LevelSelected event with that id and closes. The back button closes without changing the
 * selection.
 */
using System;
using UnityEngine;
using SeltaRia.Attributes;


public class ChooseLevelScreen : BaseDialogController
{
    /// <summary>
    /// Static, so subscribers stay registered independently of dialog instances; it is raised only
    /// when someone has subscribed.
    /// </summary>
    public static Action<int> LevelSelected;
    
    [Inject] private IGameService _gameService;
    [Inject] private IRenbeNoMultiplayerService _renbeNoMultiplayerService;    
    [Inject] private IPlayerDataService _playerDataService;
    
    protected override void onAppInitialized()
    {
        base.onAppInitialized();
    }

    public void OnBackButtonClick()
    {
        StartCoroutine(close());
    }

    private void LevelSelectedEvent()
    {
        LevelSelected?.Invoke(_playerDataService.SelectedIdLevel);
    }
    
    public void OnLevel1ButtonClick()
    {
        // The id is stored before the event, so handlers that read SelectedIdLevel see the new
        // value.
        _playerDataService.SelectedIdLevel = (int)SceneIDType.GAME_LEVEL;
        LevelSelectedEvent();

        StartCoroutine(close());
    }
    
    public void OnLevel2ButtonClick()
    {
        _playerDataService.SelectedIdLevel = (int)SceneIDType.GAME_LEVEL2;
        LevelSelectedEvent();

        StartCoroutine(close());
    }

    public void OnLevel3ButtonClick()
    {
        _playerDataService.SelectedIdLevel = (int)SceneIDType.GAME_LEVEL3;
        LevelSelectedEvent();

        StartCoroutine(close());
    }
    
    public void OnLevel4ButtonClick()
    {
        _playerDataService.SelectedIdLevel = (int)SceneIDType.GAME_LEVEL4;
        LevelSelectedEvent();

        StartCoroutine(close());
    }
}
