// Stand-in for UnityEngine.SceneManagement: scenes are the builders the start registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        /// <summary>Loads the scene once allowSceneActivation is true, at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            Engine.pendingAsync = new AsyncOperation { scene = sceneName };
    }
}
