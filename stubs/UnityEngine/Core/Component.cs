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
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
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
        internal int m_Coroutines;
        Life m_Life;
        internal Life life { get { return m_Life ?? (m_Life = Life.Of(GetType())); } }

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
            m_Coroutines++;
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.s_Coroutines)
                if (c.m_Owner == this && c.m_Routine == routine) c.Stop();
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
            if (m_Coroutines == 0) return;
            foreach (Coroutine c in Engine.s_Coroutines)
                if (c.m_Owner == this) c.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Life life = Life.Of(type);
            Engine.Call(o, life.Awake);
            Engine.Call(o, life.OnEnable);
            return o;
        }
    }
}
