using UnityEngine;

/// <summary>
/// Deactivates the animator's object when the state is left, unless ignore is set.
/// </summary>
public class AnimatorStateDisableOnExit : StateMachineBehaviour
{
    public bool ignore;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!ignore)
        {
            animator.gameObject.SetActive(false);
        }
    }
}
