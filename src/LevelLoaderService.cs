using System.Collections;
using SeltaRia.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a game level through the LEVEL_LOADER scene: the loader scene first, the level one frame
/// later. LastSavedLevel is the level last loaded this way.
/// </summary>
public class LevelLoaderService : Service, ILevelLoaderService
{
    public int LevelForLoad { get; set; }
    public int LastSavedLevel { get; set; }

    public void LoadLevel(int level, bool forceLoad = false)
    {
        // The level already running is not loaded again unless forced.
        if (!forceLoad && SceneManager.GetActiveScene().buildIndex == level)
            return;

        LevelForLoad = level;
        StartCoroutine(loadThroughLoader(level));
    }

    public void LogLevel()
    {
        Debug.Log("LevelLoader: level for load " + LevelForLoad + ", last loaded " + LastSavedLevel);
    }

    private IEnumerator loadThroughLoader(int level)
    {
        SceneManager.LoadScene((int)SceneIDType.LEVEL_LOADER);
        yield return null;
        LastSavedLevel = level;
        SceneManager.LoadScene(level);
    }
}
