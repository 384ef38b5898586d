// Stand-in for the Unity engine's host loop: the frame, scenes and host calls (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1 / 60f;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static event Action onPhysicsStep;
        internal static event Action onReset;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Running = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        internal static bool s_InFrame;
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_Snapshot = new List<MonoBehaviour>();
        static readonly Dictionary<Assembly, List<MethodInfo>> s_InitMethods = new Dictionary<Assembly, List<MethodInfo>>();
        static bool s_Initialized;

        // ---- host calls ----
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) OneFrame();
        }

        public static void Reset()
        {
            s_InFrame = false;
            for (int pass = 0; pass < 10 && s_Objects.Count > 0; pass++)
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Running.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Initialized = false;
            frameTime = 1 / 60f;
            scenes.Clear();
            Time.Reset();
            Screen.Reset();
            Application.Reset();
            QualitySettings.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            onReset?.Invoke();
        }

        // Sets a field by name (any visibility, base classes searched), as a scene file would.
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            throw new ArgumentException("No field '" + field + "' in " + target.GetType().Name);
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (v is Component c && t == typeof(GameObject)) return c.gameObject;
            if (t.IsEnum) return Enum.ToObject(t, v);
            if (t.IsPrimitive && v is IConvertible) return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v is IEnumerable e)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in e) list.Add(x);
                return list;
            }
            return v;
        }

        // A prefab: an asset object outside every scene; its components run only in its instances.
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        // The host gaining or losing focus: OnApplicationFocus(bool) on every running behaviour.
        public static void ApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour b in Snapshot())
                if (b.m_Running) Call(b, b.life.OnApplicationFocus, new object[] { focus });
        }

        // ---- the frame ----
        static void OneFrame()
        {
            s_InFrame = true;
            try
            {
                if (!s_Initialized)
                {
                    s_Initialized = true;
                    RuntimeInitialize();
                }
                // Every frame advances time by exactly frameTime (1/60 s unless the host changes
                // it), however much real time has passed; in Unity a frame lasts the measured time
                // since the last frame.
                Time.Advance(frameTime);
                // Physics here is one onPhysicsStep call per frame, and no behaviour gets
                // FixedUpdate; Unity runs FixedUpdate at its fixed timestep, zero or several times
                // per frame.
                try { onPhysicsStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                RunStarts();
                foreach (MonoBehaviour b in Snapshot())
                    if (b.m_Running && b.m_Started) Call(b, b.life.Update);
                Coroutine.RunAll(false);
                foreach (MonoBehaviour b in Snapshot())
                    if (b.m_Running && b.m_Started) Call(b, b.life.LateUpdate);
                Coroutine.RunAll(true);
                for (int i = 0; i < s_Destroys.Count; i++)
                {
                    KeyValuePair<Object, double> d = s_Destroys[i];
                    if (d.Value > Time.s_Time + 1e-6) continue;
                    s_Destroys.RemoveAt(i--);
                    DestroyNow(d.Key);
                }
                // Coroutines waiting on a finished scene operation resume before the new objects'
                // first Start, as in Unity; scene operations they ask for are then applied in turn.
                for (List<AsyncOperation> done = SceneManager.ProcessOps(); done.Count > 0; done = SceneManager.ProcessOps())
                    Coroutine.Resume(done);
                Input.EndFrame();
            }
            finally { s_InFrame = false; }
        }

        static List<MonoBehaviour> Snapshot()
        {
            s_Snapshot.Clear();
            s_Snapshot.AddRange(s_Running);
            return s_Snapshot;
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    if (!b.m_Running || b.m_Started) continue;
                    b.m_Started = true;
                    if (Call(b, b.life.Start) is IEnumerator routine && b.m_Running) b.StartCoroutine(routine);
                }
            }
        }

        static void RuntimeInitialize()
        {
            var all = new List<MethodInfo>();
            // The host's scripts load with it, as in Unity, even when nothing has touched them yet.
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null) foreach (AssemblyName name in entry.GetReferencedAssemblies()) Assembly.Load(name);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                List<MethodInfo> list;
                if (!s_InitMethods.TryGetValue(a, out list)) s_InitMethods[a] = list = FindInitMethods(a);
                all.AddRange(list);
            }
            RuntimeInitializeLoadType[] order = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad };
            foreach (RuntimeInitializeLoadType type in order)
                foreach (MethodInfo m in all)
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == type) Call(null, m);
        }

        static List<MethodInfo> FindInitMethods(Assembly a)
        {
            var r = new List<MethodInfo>();
            string self = typeof(Engine).Assembly.GetName().Name;
            if (a.IsDynamic || (a != typeof(Engine).Assembly && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == self))) return r;
            Type[] types;
            try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
            foreach (Type t in types)
                if (t != null && !t.ContainsGenericParameters)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0) r.Add(m);
            return r;
        }

        // ---- lifecycle ----
        internal static SceneData NewObjectScene() { return SceneManager.s_Building ?? SceneManager.s_Active; }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_Destroyed) return;
            GameObject go = b.m_GameObject;
            bool active = !b.m_Dying && go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, b.life.Awake);
                if (b.m_Destroyed) return;
                active = !b.m_Dying && go.activeInHierarchy;
            }
            bool run = active && b.m_Enabled;
            if (run != b.m_Running)
            {
                b.m_Running = run;
                if (run)
                {
                    s_Running.Add(b);
                    if (!b.m_Started) s_PendingStart.Add(b);
                    Call(b, b.life.OnEnable);
                }
                else
                {
                    s_Running.Remove(b);
                    Call(b, b.life.OnDisable);
                }
            }
            if (!active) b.StopAllCoroutines();
        }

        internal static void SyncTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && b.m_GameObject == go) Sync(b);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                SyncTree(child.m_GameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.m_Dying) return;
                Walk(go, g => g.m_Dying = true);
                SyncTree(go);
                Walk(go, g =>
                {
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed) Call(b, b.life.OnDestroy);
                });
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                Walk(go, g =>
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                });
                s_Objects.RemoveAll(g => g.m_Destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                if (c is MonoBehaviour b)
                {
                    if (b.m_Dying) return;
                    b.m_Dying = true;
                    Sync(b);
                    b.StopAllCoroutines();
                    if (b.m_Awoken) Call(b, b.life.OnDestroy);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject so)
                {
                    Life life = Life.Of(so.GetType());
                    Call(so, life.OnDisable);
                    Call(so, life.OnDestroy);
                }
                obj.m_Destroyed = true;
            }
        }

        static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Walk(child.m_GameObject, action);
        }
    }

    // The magic methods of a MonoBehaviour or ScriptableObject type, found by reflection (any visibility).
    internal sealed class Life
    {
        /// <summary>
        /// These are the only magic methods this stub ever calls; Unity also calls others, such as
        /// FixedUpdate, OnApplicationPause and OnApplicationQuit.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus;
        static readonly Dictionary<Type, Life> s_Cache = new Dictionary<Type, Life>();

        internal static Life Of(Type type)
        {
            Life l;
            if (s_Cache.TryGetValue(type, out l)) return l;
            l = new Life
            {
                Awake = Find(type, "Awake", Type.EmptyTypes),
                OnEnable = Find(type, "OnEnable", Type.EmptyTypes),
                Start = Find(type, "Start", Type.EmptyTypes),
                Update = Find(type, "Update", Type.EmptyTypes),
                LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes),
                OnDisable = Find(type, "OnDisable", Type.EmptyTypes),
                OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes),
                OnApplicationFocus = Find(type, "OnApplicationFocus", new[] { typeof(bool) }),
            };
            return s_Cache[type] = l;
        }

        internal static MethodInfo Find(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
