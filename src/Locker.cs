/*
 * Locks a cursor that enters: the first cursor taken from the set has its input ignored, the
 * locker's sprite fades to that player's colour, and the animator bool named by m_BoolState turns
 * on. Unlock releases the input and fades back to the colour captured in Awake.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Locker : Module
{
    [Header("Looks")]
    [SerializeField]
    SpriteRenderer m_SpriteRenderer;

    [Header("Animations")]
    [SerializeField]
    Animator m_Animator;
    
    int stateId;

    public bool isAnyLocked { get; private set; }

    Color m_StartColor = Color.white;

    [SerializeField]
    float m_ColorChangeDuration = 0.1f;
    [SerializeField]
    string m_BoolState = "State";

    public override void Awake()
    {
        base.Awake();
        isAnyLocked = false;
        // The parameter name is hashed once here, so changing m_BoolState later has no effect.
        stateId = Animator.StringToHash(m_BoolState);

        // Falls back to an Animator on this object, then on its children; without one, only the
        // colour changes.
        if(!m_Animator)
            m_Animator = GetComponent<Animator>();
        
        if(!m_Animator)
            m_Animator = GetComponentInChildren<Animator>();

        m_StartColor = m_SpriteRenderer.color;
    }

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);
        Lock();
    }

    IEnumerator SpriteColorTo(SpriteRenderer sp, Color color, float time)
    {
        Color o = sp.color;
        float t = .0f;
        float d = 1 / time;
        // With a 0.1 s duration at 60 fps t rises about 0.167 per frame, ending after about six
        // frames; Color.Lerp clamps the final overshoot to the target.
        while (t <= 1.0f)
        {
            t += d * Time.deltaTime;
            sp.color = Color.Lerp(o, color, t);
            yield return null;
        }
    }

    public void Lock()
    {
        // cursors is a HashSet, so with several cursors present the choice is undefined.
        Player anyPlayer = cursors.FirstOrDefault();
        if(!anyPlayer)
            return;
        anyPlayer.ignoreInput = true;
        isAnyLocked = true;
        // Stops a fade still running so two coroutines don't fight over the colour.
        StopAllCoroutines();
        StartCoroutine(SpriteColorTo(
            m_SpriteRenderer,
            anyPlayer.spriteRenderer.color,
            m_ColorChangeDuration));
        if(m_Animator)
            m_Animator.SetBool(stateId, isAnyLocked);
    }

    public void Unlock()
    {
        Player anyPlayer = cursors.FirstOrDefault();
        if (!anyPlayer)
            return;
        anyPlayer.ignoreInput = false;
        isAnyLocked = false;
        StopAllCoroutines();
        StartCoroutine(SpriteColorTo(
            m_SpriteRenderer,
            m_StartColor,
            m_ColorChangeDuration));
        if(m_Animator)
            m_Animator.SetBool(stateId, isAnyLocked);
    }
}
