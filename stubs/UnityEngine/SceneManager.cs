// Stand-in for Unity's UnityEngine.SceneManagement: scenes are build actions registered by the host (EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.CurrentScene };
        }

        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex, false); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadScene(sceneBuildIndex, true); }
    }
}
