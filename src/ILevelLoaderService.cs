/*
 * Service contract storing target and last saved level numbers and loading by number.
 */
using SeltaRia.Core;

public interface ILevelLoaderService : IService
{
    int LevelForLoad { get; set; }
    int LastSavedLevel { get; set; }

    void LoadLevel(int level, bool forceLoad = false);
    void LogLevel();
}
