// Stand-in for the Unity engine's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_Name;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_Frame;
        double m_Until;
        static readonly Predicate<Coroutine> s_IsDone = c => c.m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_Owner = owner;
            m_Name = name;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
        }

        // Runs until the next yield; a yielded IEnumerator (CustomYieldInstruction too) runs nested at once.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) m_Until = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_Frame >= Time.frameCount) return false;
            if (m_Wait is WaitForSeconds) return Time.s_Time + 1e-6 >= m_Until;
            if (m_Wait is AsyncOperation op) return op.isDone;
            if (m_Wait is Coroutine c) return c.m_Done;
            return true;
        }

        internal static void RunAll(bool endOfFrame) { Run(c => c.Ready(endOfFrame)); }

        // Steps at once the coroutines waiting on one of these finished operations.
        internal static void Resume(List<AsyncOperation> done) { Run(c => c.m_Wait is AsyncOperation op && done.Contains(op)); }

        static void Run(Predicate<Coroutine> ready)
        {
            List<Coroutine> list = Engine.s_Coroutines;
            foreach (Coroutine c in list.ToArray())
            {
                if (c.m_Done || !ready(c)) continue;
                c.m_Wait = null;
                c.Step();
            }
            list.RemoveAll(s_IsDone);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Time;
        double m_Until = -1;
        public WaitForSecondsRealtime(float time) { m_Time = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + m_Time;
                if (Time.s_Unscaled + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    /// <summary>
    /// Only isDone exists here, set through m_IsDone; Unity's AsyncOperation also offers progress,
    /// priority, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public virtual bool isDone { get { return m_IsDone; } }
    }
}
