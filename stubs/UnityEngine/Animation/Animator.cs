// Stand-in for UnityEngine.Animator, StateMachineBehaviour, AnimatorStateInfo (Unity engine): keeps parameters, runs no state machine.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // Bools and triggers share one table, as in Unity: GetBool reads a trigger's set state.
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        [SerializeField] List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();

        // Unity's hash: CRC-32 of the UTF-8 name.
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1u)));
            }
            return (int)~c;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out bool v) && v;
        public void SetTrigger(string name) => SetBool(name, true);

        public T GetBehaviour<T>() where T : StateMachineBehaviour => (T)m_Behaviours.Find(b => b is T);
        // Host's part: stands for a behaviour placed on a state of the controller.
        public T AddBehaviour<T>() where T : StateMachineBehaviour
        {
            var b = ScriptableObject.CreateInstance<T>();
            m_Behaviours.Add(b);
            return b;
        }
    }
}
