// The engine stand-in's frame loop and host-facing controls (not a Unity API): scenes by name built from
// registered scene stand-ins, lifecycle, coroutines, Invoke timers, destruction at frame end, settings.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>
        /// Each frame adds exactly this much to game time, however long it took, whereas Unity
        /// measures the real length of each frame.
        /// </summary>
        public const float DeltaTime = 1f / 30f;
        /// <summary>A script whose coroutines have run this long without a break is taken to be looping, not pending.</summary>
        const float CoroutineIdleAfter = 30f;

        internal class Timer { public string method; public float due; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
        static readonly List<Func<bool>> pendingChecks = new List<Func<bool>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static int work;
        static int deferDepth;
        static int sceneCounter = 1;
        static string pendingScene;
        static AsyncOperation pendingOp;
        internal static Scene activeScene = new Scene("", 1);

        /// <summary>Exceptions thrown by scripts during messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int FrameCount { get; private set; }
        public static float GameTime { get; private set; }

        // ---- settings ----
        /// <summary>A setting is an environment variable, so the native host stand-in reads the same values.</summary>
        public static string Setting(string key, string def)
        {
            string env = Environment.GetEnvironmentVariable(key);
            return string.IsNullOrEmpty(env) ? def : env;
        }

        public static void SetSetting(string key, string value) { Environment.SetEnvironmentVariable(key, value); }

        // ---- host controls ----
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Loads the first scene at once, as the player does when it starts.</summary>
        public static void Boot(string firstScene)
        {
            LoadSceneNow(firstScene, null);
        }

        /// <summary>Destroys every object and clears the loop, so a test starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) g.DestroyNow();
            roots.Clear(); all.Clear(); coroutines.Clear(); startQueue.Clear(); destroyQueue.Clear();
            while (mainQueue.TryDequeue(out _)) { }
            pendingScene = null; pendingOp = null; deferDepth = 0; Exceptions.Clear();
            activeScene = new Scene("", ++sceneCounter);
            PlayerPrefs.Reload();
            AssetBundle.UnloadAllAssetBundles(true);
            Microphone.End(null);
            Input.Reset();
            RenderTexture.active = null;
            SceneManager.ClearHandlers();
        }

        /// <summary>A GameObject outside every scene (a prefab or asset): its components get no messages until it is instantiated.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, true, false); }

        public static GameObject CreatePrefab(string name, bool rect) { return new GameObject(name, true, rect); }

        /// <summary>Runs a builder with activation deferred (as a scene is deserialized whole), then wakes what it made.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0) foreach (GameObject g in roots.ToArray()) Activate(g, true);
        }

        /// <summary>The roots of the loaded scenes, DontDestroyOnLoad ones included.</summary>
        public static GameObject[] Roots() { return LiveRoots().ToArray(); }

        /// <summary>Sends a message to every script on an active object, as Unity sends OnApplicationFocus.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour m in all.OfType<MonoBehaviour>().ToArray())
                if (Live(m)) Messages.Send(m, message, arg, true);
        }

        public static void Post(Action a) { mainQueue.Enqueue(a); }
        public static void BeginWork() { System.Threading.Interlocked.Increment(ref work); }
        public static void EndWork() { System.Threading.Interlocked.Decrement(ref work); }
        public static void AddPendingCheck(Func<bool> check) { pendingChecks.Add(check); }

        public static void LogException(Exception e)
        {
            if (e == null) return;
            Exceptions.Add(e);
            Console.Error.WriteLine("exception: " + e);
        }

        public static bool Pending()
        {
            if (!mainQueue.IsEmpty || work > 0 || pendingScene != null || startQueue.Count > 0 || destroyQueue.Count > 0) return true;
            if (all.OfType<MonoBehaviour>().Any(m => m.invokes.Count > 0)) return true;
            foreach (Coroutine c in coroutines)
                if (!c.done && GameTime - c.owner.busySince < CoroutineIdleAfter) return true;
            return pendingChecks.Any(p => p());
        }

        /// <summary>Runs frames until nothing is pending; frames spent waiting on background work (HTTP, files)
        /// sleep a millisecond each and do not count, up to a minute of real time.</summary>
        public static int RunUntilIdle(int maxFrames = 3000)
        {
            int n = 0;
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (n < maxFrames && Pending())
            {
                Frame();
                if (work > 0 && waited.Elapsed.TotalSeconds < 60) System.Threading.Thread.Sleep(1);
                else n++;
            }
            return n;
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            FrameCount++;
            GameTime += DeltaTime;
            while (mainQueue.TryDequeue(out Action a)) { try { a(); } catch (Exception e) { LogException(e); } }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s, pendingOp); }
            RunStarts();
            foreach (MonoBehaviour m in all.OfType<MonoBehaviour>().ToArray())
                if (m.started && Live(m)) Send(m, "Update");
            StepCoroutines(false);
            RunInvokes();
            foreach (Component c in all.ToArray())
                if (!(c is MonoBehaviour) && Live(c)) { try { c.EngineUpdate(); } catch (Exception e) { LogException(e); } }
            foreach (MonoBehaviour m in all.OfType<MonoBehaviour>().ToArray())
                if (m.started && Live(m)) Send(m, "LateUpdate");
            StepCoroutines(true);
            // Destruction runs after the end-of-frame coroutines, so those still see objects
            // destroyed during this frame, whereas Unity finishes destruction before rendering and
            // so before WaitForEndOfFrame resumes.
            RunDestroys();
            Input.EndFrame();
        }

        static bool Live(Component c) { return !c.destroyed && c.IsEnabledForLoop && c.go != null && c.go.activeInHierarchy; }

        static void Send(MonoBehaviour m, string message)
        {
            if (Messages.Has(m, message)) Messages.Send(m, message, null, true);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour m = startQueue[0];
                startQueue.RemoveAt(0);
                if (m.started || m.destroyed || !Live(m)) continue;
                m.started = true;
                Send(m, "Start");
            }
        }

        // ---- scenes ----
        internal static void RequestScene(string name, AsyncOperation op)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
            pendingOp = op;
        }

        static void LoadSceneNow(string name, AsyncOperation op)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            foreach (GameObject g in roots.ToArray()) if (!g.dontDestroy) g.DestroyNow();
            destroyQueue.RemoveAll(p => !(bool)p.Key);
            activeScene = new Scene(name, ++sceneCounter);
            Build(build);
            op?.Complete();
            SceneManager.RaiseSceneLoaded(activeScene);
        }

        internal static IEnumerable<GameObject> LiveRoots() { return roots.Where(r => !r.destroyed).ToArray(); }

        internal static void AddRoot(GameObject g)
        {
            if (g.isPrefab) return;
            if (g.sceneHandle == 0) g.sceneHandle = activeScene.handle;
            if (!roots.Contains(g)) roots.Add(g);
        }

        internal static void RemoveRoot(GameObject g) { roots.Remove(g); }

        // ---- registry and lifecycle ----
        internal static void Register(Component c) { all.Add(c); }
        internal static void Unregister(Component c) { all.Remove(c); }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            return all.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.go != null && c.go.activeInHierarchy).ToArray();
        }

        internal static void Awaken(Component c)
        {
            if (deferDepth > 0 || c.awoken || !c.go.activeInHierarchy) return;
            c.awoken = true;
            try { c.EngineAwake(); } catch (Exception e) { LogException(e); }
            if (c is MonoBehaviour m) Messages.Send(m, "Awake", null, true);
            if (!c.destroyed && c.IsEnabledForLoop && c.go.activeInHierarchy) Enable(c);
        }

        /// <summary>Wakes what had not woken; with onlyNew false it also re-enables what was asleep under an inactive parent.</summary>
        internal static void Activate(GameObject g, bool onlyNew = false)
        {
            if (deferDepth > 0 || g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed || !g.activeInHierarchy) continue;
                if (!c.awoken) Awaken(c);
                else if (!onlyNew && c.IsEnabledForLoop) Enable(c);
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, onlyNew);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!c.awoken || c.destroyed) continue;
                if (c.IsEnabledForLoop) Disable(c);
                if (c is MonoBehaviour m) StopCoroutines(m, x => true);
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Enable(Component c)
        {
            try { c.EngineOnEnable(); } catch (Exception e) { LogException(e); }
            if (c is MonoBehaviour m)
            {
                Messages.Send(m, "OnEnable", null, true);
                if (!m.started && !startQueue.Contains(m)) startQueue.Add(m);
            }
        }

        internal static void Disable(Component c)
        {
            try { c.EngineOnDisable(); } catch (Exception e) { LogException(e); }
            if (c is MonoBehaviour m) Messages.Send(m, "OnDisable", null, false);
        }

        internal static void DestroyMessage(Component c)
        {
            if (c is MonoBehaviour m)
            {
                Messages.Send(m, "OnDestroy", null, false);
                StopCoroutines(m, x => true);
                m.invokes.Clear();
            }
            try { c.EngineOnDestroy(); } catch (Exception e) { LogException(e); }
        }

        internal static void ScheduleDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, GameTime + t)); }

        static void RunDestroys()
        {
            foreach (var p in destroyQueue.ToArray())
            {
                if (p.Value > GameTime + 1e-4f) continue;
                destroyQueue.Remove(p);
                if (p.Key) p.Key.DestroyNow();
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour m, string method, float time)
        {
            m.invokes.Add(new Timer { method = method, due = GameTime + time });
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour m in all.OfType<MonoBehaviour>().ToArray())
            {
                foreach (Timer t in m.invokes.ToArray())
                {
                    if (t.due > GameTime + 1e-4f || m.destroyed || !m.isActiveAndEnabled) continue;
                    m.invokes.Remove(t);
                    Messages.Send(m, t.method, null, false);
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine) { startFrame = FrameCount };
            if (owner.coroutines.Count == 0) owner.busySince = GameTime;
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in owner.coroutines.Where(which).ToArray()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            coroutines.Remove(c);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case null: return FrameCount > c.startFrame;
                case float until: return GameTime + 1e-4f >= until;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.done;
                default: return FrameCount > c.startFrame;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.startFrame = FrameCount;
                switch (y)
                {
                    case WaitForSeconds s: c.waitingOn = GameTime + s.seconds; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case Coroutine inner: if (inner.done) continue; c.waitingOn = inner; return;
                    case AsyncOperation op: if (op.isDone) { c.waitingOn = null; return; } c.waitingOn = op; return;
                    case WaitForEndOfFrame eof: c.waitingOn = eof; return;
                    default: c.waitingOn = null; return;
                }
            }
        }
    }
}
