/*
 * Lets the player pick side 0 or 1 before a match: it sets the background for the level being
 * loaded, dispatches StartGameWithSide with the side index and disables both buttons so only one
 * choice is sent. A coroutine polls the game phase every 0.1 seconds and closes the dialog one
 * second after Playing begins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class ChooseSideScreen : BaseDialogController
{
    [SerializeField] private Image _backImage;
    [Inject] private IGameService _gameService;
    [Inject] private ILevelLoaderService _levelLoaderService;
    [SerializeField] private Sprite _powerPlantSprite;
    [SerializeField] private Sprite _railRoadSprite; 
    [SerializeField] private Sprite _twoLakesSprite;
    [SerializeField] private Button _sideAButton;
    [SerializeField] private Button _sideBButton;
    
    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        
        int idLevel = _levelLoaderService.LevelForLoad;
        // Both branches assign the power plant sprite, so every level shows it.
        switch (idLevel)
        {
            case (int)SceneIDType.GAME_LEVEL:
                _backImage.sprite = _powerPlantSprite;
                break;
            default:
                _backImage.sprite = _powerPlantSprite;
                break;
        }

        StartCoroutine(CheckPlayingPhase());
    }

    IEnumerator CheckPlayingPhase()
    {
        while (true)
        {
            // GameController must be non-null the whole time this loop polls.
            if (_gameService.GameController.phase == GamePhase.Playing)
                break;
            yield return new WaitForSeconds(0.1f);
        }
        
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(close(true));
    }

    public void OnSideAButtonClick()
    {
        dispatch(NotificationType.StartGameWithSide, 0);
        // Both buttons are disabled after dispatching, so a second click cannot send another side.
        _sideAButton.interactable = false;
        _sideBButton.interactable = false;
    }
    
    
    public void OnSideBButtonClick()
    {
        dispatch(NotificationType.StartGameWithSide, 1);
        _sideAButton.interactable = false;
        _sideBButton.interactable = false;
    }
}
