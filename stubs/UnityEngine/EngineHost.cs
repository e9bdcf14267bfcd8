// Stand-in only (no such class in Unity): the host side of the UnityEngine stand-in. It plays the part of
// the Unity player's loop: the program (or a test) builds its objects, then steps frames of exactly
// 1/60 s, so runs are deterministic. It also holds what the host sets: the keys pressed, the
// assets Resources.Load answers, the persistent data folder, and the quit flag Application.Quit raises.
//
// One frame (Step): time advances; WWW downloads that finished become done; Start of scripts not yet
// started; FixedUpdate as many times as the fixed step (Time.fixedDeltaTime) requires; Start of scripts
// added meanwhile; Update; InvokeRepeating calls; coroutines waiting for a frame, for
// seconds, a download, an operation or another coroutine; LateUpdate; OnGUI (then the IMGUI clicks no
// button took are dropped); coroutines waiting for the end of the frame; then the Destroy calls that are due.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class Invoke
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double next;
            public float rate;
        }

        internal static int lifecycleSuspended;
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invoke> s_invokes = new List<Invoke>();
        static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<WWW> s_downloads = new List<WWW>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int s_mainThread = Thread.CurrentThread.ManagedThreadId;
        static string s_persistentDataPath;
        static readonly Stopwatch s_clock = new Stopwatch();
        static long s_clockFrames;

        /// <summary>Set by Application.Quit; Run and RunUntil stop stepping once it is set.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Application.persistentDataPath (PlayerPrefs live there); by default "persistent" in the working folder.</summary>
        public static string PersistentDataPath
        {
            get { return s_persistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent"); }
            set
            {
                s_persistentDataPath = value;
                PlayerPrefs.Forget();
            }
        }

        /// <summary>When true, Step also waits for the frame's 1/60 s of wall-clock time, so that work outside the
        /// frames (downloads, worker threads) keeps pace with game time as in a real player. Off by default:
        /// frames then run as fast as they can.</summary>
        public static bool RealTime { get; set; }

        internal static bool OnMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_mainThread; } }

        /// <summary>Plays one frame of 1/60 s.</summary>
        public static void Step()
        {
            s_mainThread = Thread.CurrentThread.ManagedThreadId;
            if (RealTime) KeepPace();
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (WWW www in s_downloads.ToArray())
            {
                if (www.Poll()) s_downloads.Remove(www);
            }

            RunStarts();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + Time.Tolerance)
            {
                Time.BeginFixed();
                Call("FixedUpdate");
                Time.EndFixed();
            }
            RunStarts();
            Call("Update");
            RunInvokes();
            RunCoroutines(false);
            Call("LateUpdate");
            Call("OnGUI");
            GUIHost.EndFrame();
            RunCoroutines(true);
            RunDestroys();
        }

        static void KeepPace()
        {
            if (!s_clock.IsRunning) s_clock.Start();
            s_clockFrames++;
            long wait = (long)(s_clockFrames * Time.FrameSeconds * 1000) - s_clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
            else if (wait < -250)
            {
                // Far behind (a long frame): start counting again rather than rushing to catch up.
                s_clock.Restart();
                s_clockFrames = 0;
            }
        }

        /// <summary>Steps frames for <paramref name="seconds"/> of game time, or until Application.Quit is called.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameSeconds);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Steps frames until <paramref name="done"/> answers true (checked before each frame), Application.Quit
        /// is called or <paramref name="maxSeconds"/> have passed; returns the last answer of <paramref name="done"/>.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / Time.FrameSeconds);
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                if (QuitRequested) return false;
                Step();
            }
            return done();
        }

        /// <summary>The player goes to (true) or comes back from (false) the background: OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>The key goes down: Input.GetKeyDown answers true during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

        /// <summary>Registers what Resources.Load(path) answers. A GameObject (or a component's object) becomes an
        /// asset like a prefab: never active itself (no Awake, Update, Find), while its Instantiate clones are.</summary>
        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null)
            {
                go.isAsset = true;
                go.sceneIndex = SceneManagement.SceneManager.DontDestroyOnLoadScene;
                RefreshActive(go);
            }
        }

        /// <summary>Destroys every object at once (OnDisable, OnDestroy) and forgets time, input, assets, scenes,
        /// downloads, the loaded PlayerPrefs and the quit flag: a fresh player for the next test or run.</summary>
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
            foreach (GameObject go in s_objects.ToArray()) go.destroyed = true;
            roots.Clear();
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_downloads.Clear();
            resources.Clear();
            lifecycleSuspended = 0;
            QuitRequested = false;
            s_clock.Reset();
            s_clockFrames = 0;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Forget();
        }

        // ---- object registry and lifecycle ----

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            roots.Add(go.transform);
            go.sceneIndex = SceneManagement.SceneManager.activeSceneIndex;
        }

        internal static void RegisterBehaviour(MonoBehaviour mb) { s_behaviours.Add(mb); }

        internal static GameObject[] AllObjects() { return s_objects.ToArray(); }

        /// <summary>Brings the scripts of the object and its children in line with their activity: Awake on first
        /// activation, OnEnable/OnDisable as they turn on or off; coroutines end when an object goes inactive.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (lifecycleSuspended > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) ApplyState(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        internal static void ApplyState(MonoBehaviour mb)
        {
            if (lifecycleSuspended > 0 || mb.destroyed || mb.gameObject == null) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
                active = mb.gameObject.activeInHierarchy;
            }
            bool on = active && mb.enabledRaw && mb.awoken;
            if (on != mb.enabledState)
            {
                mb.enabledState = on;
                Send(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!active) StopCoroutines(mb, null);
        }

        /// <summary>A method of the script's own classes (not the engine's) by name and parameter count, private too.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (!s_methods.TryGetValue(type, out Dictionary<string, MethodInfo> methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_methods[type] = methods;
            }
            string key = parameters == 0 ? name : name + "/" + parameters;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            Call(mb, m, args);
        }

        static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.started || mb.destroyed || !mb.enabledState) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.enabledState) Send(mb, message);
            }
        }

        // ---- coroutines and invokes ----

        internal static void AddCoroutine(Coroutine co) { s_coroutines.Add(co); }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.Stop();
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed)
                {
                    co.Stop();
                    continue;
                }
                if (endOfFrame ? co.WaitsForEndOfFrame : co.ReadyAfterUpdate) co.Resume();
            }
            s_coroutines.RemoveAll(co => co.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, MethodInfo method, double first, float rate)
        {
            s_invokes.Add(new Invoke { owner = owner, method = method, next = first, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (Invoke inv in s_invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    s_invokes.Remove(inv);
                    continue;
                }
                if (Time.now + Time.Tolerance < inv.next) continue;
                inv.next += inv.rate;
                Call(inv.owner, inv.method, new object[0]);
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, double time)
        {
            s_destroys.Add(new KeyValuePair<Object, double>(obj, time));
        }

        static void RunDestroys()
        {
            foreach (var entry in s_destroys.ToArray())
            {
                if (entry.Value > Time.now + Time.Tolerance) continue;
                s_destroys.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // As in Unity, every component of the tree gets OnDisable and OnDestroy while its siblings still live;
        // only then are they all destroyed.
        static void DestroyTree(GameObject go)
        {
            var components = new List<Component>();
            CollectTree(go, components);
            foreach (Component c in components) WillDestroy(c);
            foreach (Component c in components) c.destroyed = true;
            MarkTree(go);
        }

        static void CollectTree(GameObject go, List<Component> components)
        {
            components.AddRange(go.components);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, components);
        }

        static void MarkTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkTree(child.gameObject);
            s_objects.Remove(go);
            go.destroyed = true;
        }

        static void WillDestroy(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken) Send(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
        }

        static void DestroyComponent(Component c)
        {
            WillDestroy(c);
            c.destroyed = true;
        }

        /// <summary>Destroys the root objects that belong to an unloaded scene.</summary>
        internal static void DestroyScene(int sceneIndex)
        {
            foreach (Transform root in roots.ToArray())
            {
                if (root.gameObject.sceneIndex == sceneIndex) Object.Destroy(root.gameObject);
            }
        }

        // ---- downloads ----

        internal static void AddDownload(WWW www)
        {
            s_downloads.Add(www);
        }
    }
}
