using System.Collections.Generic;
using SeltaRia.Core;

/// <summary>
/// The game-data services: the player's profile and the static tables.
/// </summary>
public class GameSubsystem : Subsystem
{
    private IPlayerDataService _playerDataService;
    private IDBDataService _dbDataService;
    private IGameService _gameService;
    private ILevelLoaderService _levelLoaderService;

    void Awake()
    {
        _playerDataService = gameObject.AddComponent<PlayerDataService>();
        _dbDataService = gameObject.AddComponent<DBDataService>();
        _gameService = gameObject.AddComponent<GameService>();
        _levelLoaderService = gameObject.AddComponent<LevelLoaderService>();
        // Analytics and ads live as long as the start object, as the menus and matches report to them.
        gameObject.AddComponent<MetricController>();
        gameObject.AddComponent<UnityAds>();

        _services = new List<IService>
        {
            _playerDataService,
            _dbDataService,
            _gameService,
            _levelLoaderService,
            gameObject.AddComponent<NewsReader>()
        };
    }
}
