// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading scenes by name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = new AsyncOperation { sceneName = sceneName };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
            EngineHost.pendingScene = operation;
            return operation;
        }
    }
}
