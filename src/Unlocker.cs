/*
 * Cursor enter and exit are turned into flags that LateUpdate uses to unlock or lock every linked
 * Locker. The same update drives an animator bool: false while a cursor is on the module, true
 * once any locker reports a lock. Connection line renderers share one material whose _Cutoff
 * starts at one end and is tweened to the other once NewRules reports its animation done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unlocker : Module
{
    public List<Locker> lockers;

    /// <summary>
    /// These flags defer locking work from the cursor callbacks to LateUpdate.
    /// </summary>
    bool delayedEnter;
    bool delayedExit;

    [Header("Animations")]
    [SerializeField]
    private Animator m_Animator = null;

    [SerializeField]
    private string m_BoolState = "State";

    int stateId;

    [Header("Misc")]
    public bool invertConnection;
    public List<LineRenderer> conectionsList = new List<LineRenderer>();
    public float conectionDrawDuration = 0.2f;
    Material conectionMat;
    GoTween conectionTween;
    bool cursorUnlocking;

    public override void Awake()
    {
        base.Awake();

        stateId = Animator.StringToHash(m_BoolState);

        // Null entries are removed by walking backwards, so RemoveAt never shifts an entry that
        // has not been checked yet.
        for (int i = lockers.Count - 1; i >=0; i--)
        {
            if (!lockers[i]) { lockers.RemoveAt(i); }
        }

        if (!m_Animator) { m_Animator = GetComponent<Animator>(); }
        if (!m_Animator) { m_Animator = GetComponentInChildren<Animator>(); }


        if(conectionsList.Count>0)
        {
            // Reading material gives renderer 0 its own instance. The loop assigns that instance
            // to every other renderer, stopping above index 0, so a single tween animates all the
            // lines.
            conectionMat = conectionsList[0].material;
            for (int i = conectionsList.Count-1; i > 0; i--)
            {
                conectionsList[i].sharedMaterial = conectionMat;
            }
        }
    }

    private void OnEnable()
    {
        if (conectionMat) {
            // With invertConnection the start values are 0, otherwise 1. The coroutine later
            // tweens _Cutoff to the opposite value, for example from 1 to 0 when not inverted.
            conectionMat.SetFloat("_Invert", invertConnection ? 0 : 1);
            conectionMat.SetFloat("_Cutoff", invertConnection ? 0 : 1);
        }

        StartCoroutine(WaitUtilAnimationIsDone());

    }

    IEnumerator WaitUtilAnimationIsDone()
    {
        // Polling runs each frame until a NewRules instance exists and has finished its animation.
        yield return new WaitUntil(() => NewRules.instance&&NewRules.instance.isAnimDone);

        if (conectionMat)
        {
            conectionTween = conectionMat.floatTo(conectionDrawDuration, invertConnection ? 1 : 0, "_Cutoff");
        }
    }

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);
        delayedEnter = true;
        cursorUnlocking = true;
    }

    public override void OnCursorExit(Player cursor)
    {
        base.OnCursorExit(cursor);
        delayedExit = true;
        cursorUnlocking = false;
    }

    private void LateUpdate()
    {
        if (delayedEnter)
        {
            delayedEnter = false;
            foreach (var locker in lockers)
            {
                locker.Unlock();
            }
        }

        // Exit is handled after enter, so if both fire in one frame, the lockers end up locked.
        if (delayedExit)
        {
            delayedExit = false;
            foreach (var locker in lockers)
            {
                locker.Lock();
            }
        }

        if (cursorUnlocking)
        {
            SetState(false);
        }
        else
        {
            // If no locker is locked, the animator bool keeps its last value rather than being set
            // to false.
            foreach (var locker in lockers)
            {
                if (locker.isAnyLocked)
                {
                    SetState(true);
                    break;
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        foreach (var entity in lockers)
        {
            if (!entity) { continue; }
            // A fixed 0.25 radius sphere marks each linked locker.
            Gizmos.DrawWireSphere(entity.transform.position, 0.25f);
        }
    }

    private void SetState(bool state)
    {
        if (m_Animator)
        {
            m_Animator.SetBool(stateId, state);
        }
    }
}
