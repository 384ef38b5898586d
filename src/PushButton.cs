/*
 * A pressure button that drives connection graphics, Lines and animators. After NewRules reports
 * its animation done, the button applies its released state and starts accepting cursors. Entering
 * sets the pending state to targetState, and leaving restores !targetState unless keepState is
 * set. LateUpdate applies the pending state at most once per frame through SetState, which tweens
 * the connection shader's _Cutoff, enables or disables the listed Lines (adding or removing their
 * graph edges) and drives the listed animators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PushButton : Module
{
    [Header("Looks")]
    public Animator animator;
    
    [Header("Misc")]
    [Tooltip("Use \"Connections List\" instead"), ReadOnly]
    public LineRenderer conection;
    public bool invertConnection;
    public Line[] lines;
    public Animator[] animators;
    public bool keepState;
    bool nextState;
    bool dirty;
    bool ready;
    Material conectionMat;
    GoTween conectionTween;
    public List<LineRenderer> conectionsList = new List<LineRenderer>();
    public float conectionDrawDuration = .2f;

    // States
    [Header("Behaviour")]
    public bool setStartState = true;
    public bool targetState = true;
    int stateId = -1;
    int unlockID = -1;

    public override void Awake()
    {
        base.Awake();
        nextState = targetState;
        stateId = Animator.StringToHash("State");
        unlockID = Animator.StringToHash("Unlock");

        // The single conection field is folded into conectionsList so later code handles only the
        // list.
        if(conection && !conectionsList.Contains(conection))
        {
            conectionsList.Add(conection);
            conection = null;
        }

        if(conectionsList.Count > 0)
        {
            // Renderer.material gives the first renderer its own material instance; assigning it
            // as sharedMaterial to the rest lets one tween animate every connection.
            conectionMat = conectionsList [0].material;

            //usa material da primeira conexão como principal
            for(int i = conectionsList.Count - 1; i > 0; i--)
            {
                conectionsList [i].sharedMaterial = conectionMat;   
            }
        }
    }

    void OnEnable()
    {
        
        if(conectionMat)
        {
            // invertConnection true writes 0 to _Invert and false writes 1; _Cutoff starts at 1.
            conectionMat.SetFloat("_Invert", (invertConnection ? 0 : 1));
            conectionMat.SetFloat("_Cutoff", 1f);
        }

        foreach(var animator in animators)
        {
            if(!animator) continue;
            // Animators stay inactive until SetState first activates them.
            animator.gameObject.SetActive(false);
        }

        //Continue once anim is done
        StartCoroutine(WaitUtilAnimationIsDone());
    }

    IEnumerator WaitUtilAnimationIsDone()
    {
        yield return new WaitUntil(()=>{
            return NewRules.instance && NewRules.instance.isAnimDone;
        });

        if(setStartState)
        {
            // Applies the opposite of targetState, the not-pressed state, as the starting look.
            nextState = !targetState;
            SetState(nextState);
        }

        ready = true;
        
    }

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);
        // Before ready the cursor is still recorded in cursors, but no state change is queued.
        if(!ready)
        {
            return;
        }
        // dirty accumulates with |=, so a quick enter and exit in one frame leaves dirty set and
        // SetState re-applies the unchanged state.
        dirty |= SetPropertyUtility.SetStruct<bool>(ref nextState, targetState);
    }

    public override void OnCursorExit(Player cursor)
    {
        base.OnCursorExit(cursor);
        if(!ready)
        {
            return;
        }
        if(!keepState)
            dirty |= SetPropertyUtility.SetStruct<bool>(ref nextState, !targetState);
    }

    void LateUpdate()
    {
        if(!dirty)
            return;
        // While Player.waitCounter is positive dirty stays set, so the change lands on the first
        // frame after the wait.
        if(Player.waitCounter > 0)
            return;
        dirty = false;

        SetState(nextState);
    }

    void SetState(bool state)
    {
        if(animator)
            animator.SetBool(unlockID, state);
        
        if(conectionMat)
        {
            // A running tween is destroyed first so only one tween drives _Cutoff.
            if(conectionTween != null)
                conectionTween.destroy();
            
            if(state)
                conectionTween = conectionMat.floatTo(conectionDrawDuration, 1f, "_Cutoff");
            else
                conectionTween = conectionMat.floatTo(conectionDrawDuration, 0f, "_Cutoff");           
        }

        foreach(var line in lines)
        {
            if(!line)
                continue;
            line.enabled = state;
        }

        foreach(var animator in animators)
        {
            if(!animator)
                continue;

            animator.gameObject.SetActive(true);
            animator.SetBool(stateId, state);
            // End is set when the state shouldn't persist; the exit behaviour ignores exits only
            // when keepState is on.
            animator.SetBool("End", !keepState);

            var exitReset = animator.GetBehaviour<AnimatorStateDisableOnExit>();
            exitReset.ignore = !keepState;
        }
    }
}
