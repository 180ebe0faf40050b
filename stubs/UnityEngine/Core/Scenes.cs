// Stand-in for Unity's SceneManager: scenes are built by name from the scene stand-ins registered with
// the engine; a load destroys what is not DontDestroyOnLoad and raises sceneLoaded.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;
        internal readonly int handle;

        internal Scene(string name, int handle) { sceneName = name; this.handle = handle; }

        public string name { get { return sceneName; } }
        public bool isLoaded { get { return handle != 0; } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { return Engine.SceneRoots(this).ToArray(); }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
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

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
    }
}
