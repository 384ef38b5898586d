// Stand-in for the Unity engine's base object (UnityEngine.Object): null rule, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;
        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        static bool IsDead(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsDead(a), bn = IsDead(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsDead(o); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool stays, bool posed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject go = original as GameObject ?? (original as Component)?.m_GameObject;
            if (go == null)
            {
                Object copy = (Object)Serializer.Create(original.GetType());
                map[original] = copy;
                Serializer.CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                return copy;
            }
            foreach (var r in go.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) r.OnBeforeSerialize();
            GameObject root = CopyTree(go, map);
            root.m_Name = go.m_Name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            Transform src = go.m_Transform, t = root.m_Transform;
            if (parent != null) t.SetParent(parent, false);
            if (posed) { t.position = position; t.rotation = rotation; }
            else if (stays) { t.position = src.position; t.rotation = src.rotation; t.localScale = parent != null ? Transform.Divide(src.lossyScale, parent.lossyScale) : src.lossyScale; }
            root.m_Scene = Engine.NewObjectScene();
            root.m_Asset = false;
            Engine.SyncTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.m_Name, true);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            g.hideFlags = src.hideFlags;
            Transform st = src.m_Transform;
            if (st is RectTransform srt) ((RectTransform)g.AddComponent(typeof(RectTransform))).sizeDelta = srt.sizeDelta;
            Transform t = g.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[src] = g; map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = g;
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                g.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cg = CopyTree(child.m_GameObject, map);
                cg.m_Asset = false;
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (!go) return;
            // For a child object this moves its whole root to the DontDestroy scene; Unity only
            // does this for root objects and logs a warning for others.
            go.m_Transform.root.m_GameObject.m_Scene = SceneManagement.SceneManager.s_DontDestroy;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T g) r.Add(g);
                foreach (Component c in go.m_Components)
                    if (c is T t) r.Add(t);
            }
            return r.ToArray();
        }
    }

    // Unity's serializer, as far as Instantiate needs it: which fields are copied and how deep.
    internal static class Serializer
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
        }

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (s_Fields.TryGetValue(t, out r)) return r;
            bool engine = t.Assembly == s_Engine;
            var list = new List<FieldInfo>();
            foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType)))
                    list.Add(f);
            }
            return s_Fields[t] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Engine) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // A List of lists or of arrays counts as serializable here and gets copied; Unity does
            // not serialize nested container types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return Custom(t);
        }

        static bool Custom(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); !IsBase(t); t = t.BaseType)
                foreach (FieldInfo f in Fields(t))
                    f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                Type e = t.GetElementType();
                if (a.Rank != 1 || (e.IsValueType && (e.IsPrimitive || e.IsEnum || e.Assembly == s_Engine))) return a.Clone();
                Array r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object item in src) r.Add(Copy(item, map, depth + 1));
                return r;
            }
            if (depth > 8) return v;
            bool engine = t.Assembly == s_Engine;
            if (t.IsValueType)
            {
                if (engine || !Custom(t)) return v;
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (engine || Custom(t))
            {
                object n = Create(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            if (v is IEnumerable)
                foreach (Type i in t.GetInterfaces())
                {
                    ConstructorInfo ctor = i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? t.GetConstructor(new[] { i }) : null;
                    if (ctor != null) return ctor.Invoke(new[] { v });
                }
            return v;
        }
    }
}
