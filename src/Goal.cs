/*
 * Marks puzzle targets that a player with the same index switches on and off, and decides when the
 * puzzle is solved. Each Goal registers with the nested Mananger singleton in Awake and subscribes
 * to its onIsDone event. The Mananger's LateUpdate checks every registered goal's state and, once
 * all have stayed on for m_FrameDelay consecutive evaluated frames, marks itself done and fires
 * onIsDone. Goals receiving that event set isDone, after which SetState ignores every further
 * change, freezing the solved board.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Goal : Module
{
    public class Mananger : MonoBehaviour
    {
        static Mananger m_Instance;
        [SerializeField, ReadOnly]
        bool m_IsDone;
        [SerializeField, ReadOnly]
        List<Goal> m_Goals = new List<Goal>();
        UnityEvent m_OnIsDone = new UnityEvent();
        
        /// <summary>
        /// Consecutive evaluated frames with every goal on before the puzzle counts as solved;
        /// Awake and every failed check reload m_Countdown from it.
        /// </summary>
        [SerializeField]
        public int m_FrameDelay = 3;
        [SerializeField, ReadOnly]
        public int m_Countdown = 3;

        /// <summary>
        /// Lazily builds a hidden GameObject carrying the Mananger that survives scene loads, so
        /// the first static call creates it and later calls reuse the same goal list and done flag.
        /// </summary>
        public static Mananger instance
        {
            get
            {
                if(!m_Instance)
                {
                    GameObject go = new GameObject("GoalsMananger");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    m_Instance = go.AddComponent<Mananger>();
                    DontDestroyOnLoad(go);
                }
                return m_Instance;
            }
        }

        public static bool isDone
        {
            get { return instance.m_IsDone; }
        }

        public static IEnumerable<Goal> goals
        {
            get { return instance.m_Goals; }
        }

        public static UnityEvent onIsDone
        {
            get { return instance.m_OnIsDone; }
        }

        void Awake()
        {
            m_IsDone = false;
            m_Countdown = m_FrameDelay;
        }

        public static void Add( Goal goal )
        {
            instance.m_Goals.Add(goal);
        }

        /// <summary>
        /// Only clears the done flag; m_Countdown stays where it ended (0 after a completion), so
        /// if all goals are still on, the next evaluated frame drops it below 1 and completion
        /// fires at once. Listeners were removed when onIsDone last fired, so goals must subscribe
        /// again to hear it.
        /// </summary>
        public static void Rearm()
        {
            instance.m_IsDone = false;
        }

        public static void Remove( Goal goal )
        {
            instance.m_Goals.Remove(goal);
        }

        void LateUpdate()
        {
            // Skip if done or paused
            if(m_IsDone) return;
            // While Player.waitCounter is positive the countdown neither advances nor resets.
            if(Player.waitCounter > 0) return;

            // Evaluate state
            // Abort if any goal is not done yet
            if(m_Goals.Count > 0)
            {
                // Walks backwards so RemoveAt on a destroyed goal doesn't shift entries still to
                // be visited.
                for(int i = m_Goals.Count - 1; i >= 0; i--)
                {
                    Goal g = m_Goals[i];
                    if(!g)
                    {
                        m_Goals.RemoveAt(i);
                        continue;
                    }
                    if(!g.state)
                    {
                        m_IsDone = false;
                        m_Countdown = m_FrameDelay;
                        return;
                    }
                }
            } else
            {
                // With no goals registered the puzzle can never complete.
                m_IsDone = false;
                m_Countdown = m_FrameDelay;
                return;
            }

            // With m_FrameDelay 3, the first all-on frame leaves 2, the second 1, and the third 0,
            // which falls through to completion.
            m_Countdown--;

            if(m_Countdown > 0) return;

            if(SetPropertyUtility.SetStruct<bool>(ref m_IsDone, true))
            {
                m_OnIsDone.Invoke();
                // Listeners are cleared after firing, so each subscription is notified at most
                // once.
                m_OnIsDone.RemoveAllListeners();
            }
        }
    }

    [SerializeField, ReadOnly]
    bool m_State;

    [Header("Appearance")]
    [SerializeField]
    SpriteRenderer body;
    [SerializeField]
    SpritePallet bodySwatches;
    [SerializeField]
    SpriteRenderer flare;
    [SerializeField]
    ParticleSystem particles;
    [SerializeField]
    ColorPallet particleColorPallet;
    [SerializeField]
    SpritePallet flareSwatches;

    [Header("Sounds")]
    [SerializeField]
    AudioClip m_ActivateSound;
    [SerializeField]
    AudioClip m_DeactivatedSound;

    [Header("Misc")]
    [SerializeField]
    GameObject[] m_EnableIfCompleted;

    bool isDone = false;
    bool isDirty = false;

    [SerializeField]
    bool toggle = true;
    [SerializeField]
    int index = -1;
    [SerializeField]
    Color stateEnabled = Color.white;
    [SerializeField]
    Color stateDisabled = Color.clear;

    public bool state
    {
        get { return m_State; }
        private set { m_State = value; }
    }

    public override void Awake()
    {
        // ExecuteInEditMode makes Awake run in the editor too; the early return keeps editing from
        // changing sprites or registering with the Mananger.
        if(!Application.isPlaying)
            return;
        // index selects both sprites and the particle colour, and it must equal a Player's index
        // for that player to switch this goal.
        body.sprite = bodySwatches.GetAt(index);
        flare.sprite = flareSwatches.GetAt(index);
        base.Awake();
        UpdateAppearance();

        // Completion objects start hidden and afterwards follow m_State in SetState.
        foreach(GameObject go in m_EnableIfCompleted)
            go.SetActive(false);

        Mananger.Add(this);
        Mananger.onIsDone.AddListener(OnPuzzleIsDone);
    }

    void OnPuzzleIsDone()
    {
        isDone = true;
    }

    void OnDestroy()
    {
        if(!Application.isPlaying)
            return;
        Mananger.Remove(this);
        Mananger.onIsDone.RemoveListener(OnPuzzleIsDone);
    }

    /// <summary>
    /// Editor Reset callback: defaults flare to this object's own SpriteRenderer.
    /// </summary>
    void Reset()
    {
        flare = GetComponent<SpriteRenderer>();
    }

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);
        if(cursor.index == index)
        {
            // With toggle on, each matching entry flips the state; without it the goal latches on
            // and no cursor can turn it off.
            if(toggle)
                SetState(!state);
            else
                SetState(true);
        }
    }

    void UpdateAppearance()
    {
        if(flare)
        {
            flare.color = state ? stateEnabled : stateDisabled;
            flare.enabled = state;
        }
    }

    public void SetState(bool targetState)
    {
        if(isDone) return;
        // Sound, appearance, particles and completion objects change only when SetStruct reports a
        // change, so requesting the current state again does nothing.
        if(SetPropertyUtility.SetStruct<bool>(ref m_State, targetState))
        {
            Sonorize2D.Play(
                m_State ? m_ActivateSound : m_DeactivatedSound,
                transform.position,
                1f);
            UpdateAppearance();
            if(m_State && particles)
            {
                // The effect is parented to the goal, tinted by index and destroyed after its main
                // duration.
                var effect = Instantiate(particles, transform);
                effect.startColor = particleColorPallet.Get(index);
                Destroy(effect.gameObject, effect.main.duration);
            }

            foreach (var go in m_EnableIfCompleted)
            {
                go.SetActive(m_State);
            }
        }
    }
}
