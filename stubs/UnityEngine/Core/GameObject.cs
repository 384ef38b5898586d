// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, scene, messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Asset;
        internal bool m_Dying;
        internal SceneData m_Scene;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            m_Asset = asset;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            if (!asset) m_Scene = Engine.NewObjectScene();
            Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is stored as a tag here; Unity rejects a tag that is not defined in the
        /// project and reports an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer; Unity only accepts layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public Scene scene { get { return new Scene(m_Transform.root.m_GameObject.m_Scene); } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_Asset || g.m_Dying) return false;
                }
                return true;
            }
        }

        // Active up the chain, prefabs included (GetComponent...InChildren/InParent filter).
        internal bool activeChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.SyncTree(this);
        }

        /// <summary>
        /// Any string works as a tag, so a tag that is not defined just gives null here, unlike
        /// Unity, which throws for it.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.s_Objects)
                if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) m_Transform.ReplaceWith(new RectTransform());
                return m_Transform;
            }
            // Only the first type of each RequireComponent is added here; Unity adds every type
            // the attribute names.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour b) Engine.Sync(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var r = new List<T>(); Collect(this, r); return r.ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                Component c = g.activeChain ? g.GetComponent(typeof(T)) : null;
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeChain) return default(T);
            Component c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (Transform child in m_Transform.m_Children)
            {
                T r = child.m_GameObject.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            if (includeInactive || activeChain) CollectTree(this, r, includeInactive);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> r)
        {
            foreach (Component c in g.m_Components)
                if (c is T t) r.Add(t);
        }
        static void CollectTree<T>(GameObject g, List<T> r, bool includeInactive)
        {
            Collect(g, r);
            foreach (Transform child in g.m_Transform.m_Children)
                if (includeInactive || child.m_GameObject.m_ActiveSelf) CollectTree(child.m_GameObject, r, includeInactive);
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, options, false); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, options, true); }

        void Send(string methodName, object value, SendMessageOptions options, bool broadcast)
        {
            int received = 0;
            var targets = new List<GameObject> { this };
            for (int i = 0; i < targets.Count; i++)
            {
                GameObject g = targets[i];
                if (!g.activeInHierarchy) continue;
                if (broadcast)
                    foreach (Transform child in g.m_Transform.m_Children) targets.Add(child.m_GameObject);
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                    MethodInfo m = FindMessage(c.GetType(), methodName);
                    if (m == null) continue;
                    received++;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args = null;
                    if (ps.Length == 1)
                        args = new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                    Engine.Call(c, m, args);
                }
            }
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (s_Messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 1)) found = m;
            return s_Messages[key] = found;
        }
    }
}
