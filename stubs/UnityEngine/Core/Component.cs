// Stand-in for the Unity engine's component classes (Component, Behaviour, MonoBehaviour, ScriptableObject): plain C#.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        /// <summary>
        /// Compares plain strings, so a tag that is not defined just gives false here, where Unity
        /// reports it as an error.
        /// </summary>
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b) Engine.Sync(b);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return this is MonoBehaviour b ? b.m_Running : m_Enabled && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_Running, m_Dying;
        internal Life life { get { return Life.Of(GetType()); } }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Life.Find(GetType(), methodName, Type.EmptyTypes);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = Engine.Call(this, m) as IEnumerator;
            return routine != null ? StartRoutine(routine, methodName) : null;
        }

        Coroutine StartRoutine(IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_GameObject.activeInHierarchy || m_Dying)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_GameObject.m_Name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, name);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.s_Coroutines)
                if (c.m_Owner == this && c.m_Name == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.s_Coroutines)
                if (c.m_Owner == this) c.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            Life life = Life.Of(typeof(T));
            Engine.Call(o, life.Awake);
            Engine.Call(o, life.OnEnable);
            return o;
        }
    }
}
