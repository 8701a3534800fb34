// Stand-in for Unity's UnityEngine.SceneManagement: scenes are build actions registered by the host (EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            var i = Engine.CurrentScene;
            return new Scene { buildIndex = i, name = Engine.Scenes.TryGetValue(i, out var s) ? s.Name : "" };
        }

        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex, false); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadScene(sceneBuildIndex, true); }
    }
}
