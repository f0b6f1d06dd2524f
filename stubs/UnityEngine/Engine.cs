// Stand-in for the Unity engine's host side (not the real engine): the scene, the frame loop and
// lifecycle, messages, Invoke, coroutines, Instantiate, deferred Destroy and LoadLevel, plus Time,
// Application and Debug. A host program (the example, the tests) registers scene builders here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float at; public long order; }

        /// <summary>
        /// Every frame advances time by exactly this amount, whereas Unity's deltaTime follows the
        /// real duration of each frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static long counter;
        static bool loading;
        static string pendingScene;
        static float fixedTime;
        internal static bool buildingPrefab;

        /// <summary>Every line Debug wrote since the last Reset, as printed.</summary>
        public static readonly List<string> log = new List<string>();
        /// <summary>Set false to keep Debug output off the console.</summary>
        public static bool echo = true;

        internal static long NextOrder() { return ++counter; }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.inScene).ToList(); }
        /// <summary>The scene's objects, active or not, oldest first.</summary>
        public static GameObject[] SceneObjects() { return LiveObjects().ToArray(); }

        #region Host
        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Unloads the scene (OnDestroy runs), forgets every object, scene and pending call; time starts again at 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            foreach (GameObject go in objects.ToList()) go.destroyed = true;
            objects.Clear(); awakeQueue.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); scenes.Clear();
            log.Clear();
            pendingScene = null;
            Time.time = 0; fixedTime = 0;
            Input.Clear();
        }

        /// <summary>Objects made inside build are prefabs: outside the scene, no messages, no physics.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { GameObject go = new GameObject(name); if (build != null) build(go); return go; }
            finally { buildingPrefab = was; }
        }

        /// <summary>Destroys the scene's objects and builds the named scene; Awake and OnEnable run once it is built.</summary>
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("no scene " + name);
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            loading = true;
            try { scenes[index].Value(); }
            finally { loading = false; }
            RunAwakeQueue();
        }

        /// <summary>One frame of game time: fixed steps, Start, Update, invokes, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                StartPending();
                ForEachBehaviour("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = FrameTime;
            }
            StartPending();
            ForEachBehaviour("Update");
            foreach (Pending p in invokes.Where(p => p.at <= Time.time + 1e-5f).OrderBy(p => p.at).ThenBy(p => p.order).ToList())
            {
                if (!invokes.Remove(p) || !p.owner) continue;
                Call(p.owner, p.method);
            }
            StepCoroutines(false);
            ForEachBehaviour("LateUpdate");
            StepCoroutines(true);
            foreach (KeyValuePair<Object, float> d in destroyQueue.Where(d => d.Value <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            objects.RemoveAll(g => g.destroyed);
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }
        #endregion

        #region Lifecycle
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void ForEachBehaviour(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb || mb.started || !mb.awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in rc.types)
                    if (go.GetComponent(t) == null) AddComponent(go, t, true);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            if (c is Transform)
            {
                Transform old = go.transform, t = (Transform)c;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                t.parentTransform = old.parentTransform; t.children = old.children;
                if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
                foreach (Transform child in t.children) child.parentTransform = t;
                go.components[0] = t;
                return t;
            }
            if (fill) Serializer.FillDefaults(c);
            go.components.Add(c);
            if (c is PolygonCollider2D) ((PolygonCollider2D)c).Trace();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) QueueAwake(mb);
            return c;
        }

        static void QueueAwake(MonoBehaviour mb)
        {
            if (!mb.gameObject.inScene) return;
            if (loading) awakeQueue.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || !mb) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void RunAwakeQueue()
        {
            List<MonoBehaviour> queue = awakeQueue.ToList();
            awakeQueue.Clear();
            foreach (MonoBehaviour mb in queue) if (mb && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!go.inScene || loading) return;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                bool reached = true;
                for (Transform up = t; up != go.transform; up = up.parent) reached &= up.gameObject.activeSelf;
                if (!reached) continue;
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active && !mb.awoken) Awake(mb);
                    else if (mb.awoken && mb.enabled) Call(mb, active ? "OnEnable" : "OnDisable");
                }
            }
        }
        #endregion

        #region Messages
        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
                methodCache[key] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a message method on one behaviour, as Unity does: private or public, 0 or 1 parameter.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return true; }
            if (result is IEnumerator && mb) StartCoroutine(mb, (IEnumerator)result);
            return true;
        }

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        static void LogException(Exception e)
        {
            // Only the exception's type, its message and the first line of its stack trace are
            // logged, whereas Unity logs the whole exception with its full stack trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace.Split('\n')[0].Trim());
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            if (type.IsEnum) return Enum.ToObject(type, arg);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Send(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            if (go && go.activeInHierarchy)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (mb) received |= Call(mb, method, arg, hasArg);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waiting = null;
            bool more = false;
            try { more = c.owner && c.owner.gameObject.activeInHierarchy && c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            if (y is WaitForSeconds) c.waiting = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is IEnumerator) c.waiting = StartCoroutine(c.owner, (IEnumerator)y);
            else c.waiting = y;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                object w = c.waiting;
                // A WaitForFixedUpdate resumes here, after Update, rather than right after the
                // fixed step as it does in Unity.
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w == null || w is WaitForFixedUpdate || (w is float && (float)w <= Time.time + 1e-5f) || (w is Coroutine && ((Coroutine)w).done);
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
        #endregion

        #region Destroy and Instantiate
        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (obj is Component && !(obj is Transform))
            {
                DestroyComponent((Component)obj);
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) Serializer.CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.isPrefab = false;
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { loading = wasLoading; }
            if (!loading) RunAwakeQueue();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfFlag = source.activeSelfFlag };
            map[source] = go;
            if (source.transform is RectTransform) AddComponent(go, typeof(RectTransform), false);
            Transform t = go.transform, s = source.transform;
            map[s] = t;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (parent != null) { t.parentTransform = parent; parent.children.Add(t); }
            foreach (Component c in source.components.Skip(1))
            {
                // iTween components are left out of the copy, whereas Unity's Instantiate copies
                // every component of the object and of its children.
                if (c is iTween) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
                if (n is MonoBehaviour) QueueAwake((MonoBehaviour)n);
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
            return go;
        }
        #endregion

        internal static void RequestLoad(string name) { pendingScene = name; }
        internal static string SceneName(int index) { return scenes[index].Key; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Always false here, whereas Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Unity chooses this folder per platform and it cannot be set. Here it is a fixed
        /// subfolder of the local application data folder, and the setter below replaces it.
        /// </summary>
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "minigames");
        /// <summary>The folder exists once read, as Unity makes it.</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set { dataPath = value; } }
        /// <summary>Takes effect at the end of the frame, as Unity's does.</summary>
        public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index)); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas in Unity it is true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("WARNING: ", message); }
        public static void LogError(object message) { Write("ERROR: ", message); }
        /// <summary>
        /// Does nothing here, whereas Unity's pauses the editor.
        /// </summary>
        public static void Break() { }
        static void Write(string kind, object message)
        {
            // Each line is stamped with game time and goes to the log list, and to the console
            // while echo is on. Unity instead writes to its own console and log file without this
            // stamp.
            string line = "[" + Time.time.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "] " + kind + message;
            Engine.log.Add(line);
            if (Engine.echo) Console.WriteLine(line);
        }
    }
}
