// Stand-in for Unity's SceneManager: scenes are built by name from the scene stand-ins registered with
// the engine; a load destroys what is not DontDestroyOnLoad and raises sceneLoaded.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly string sceneName;
        internal readonly int handle;

        internal Scene(string name, int handle) { sceneName = name; this.handle = handle; }

        public string name { get { return sceneName; } }

        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearHandlers() { sceneLoaded = null; }

        internal static void RaiseSceneLoaded(Scene s) { sceneLoaded?.Invoke(s, LoadSceneMode.Single); }

        public static Scene GetActiveScene() { return Engine.activeScene; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
