/*
 * Every frame, in edit mode as well as play mode, sets a target Behaviour's enabled flag to match,
 * or to invert, whether another Behaviour is enabled or another GameObject is active in the
 * hierarchy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DisableBehaviourIfOther : MonoBehaviour
{
    [SerializeField]
    private Behaviour m_Target = null;
    [SerializeField]
    private Behaviour m_OtherBehaviour = null;
    [SerializeField]
    private GameObject m_OtherGameObject = null;
    [SerializeField, Tooltip("Disable Target component if Other is also disabled, if false enables the Target if Other is disabled")]
    private bool m_IsDisabled = true;

    bool FindIfOtherIsEnabled()
    {
        // When both are assigned the Behaviour decides, and the GameObject is checked only when no
        // Behaviour is set.
        if (m_OtherBehaviour)
        {
            return m_OtherBehaviour.enabled;
        }

        if (m_OtherGameObject)
        {
            return m_OtherGameObject.activeInHierarchy;
        }

        return false;
    }

    void Update()
    {
        if (m_Target)
        {
            // With neither reference set, the target is left as it is instead of being forced by
            // the false fallback below.
            if(m_OtherBehaviour || m_OtherGameObject)
            {
                if(m_IsDisabled)
                {
                    m_Target.enabled = FindIfOtherIsEnabled();
                }
                else
                {
                    m_Target.enabled = !FindIfOtherIsEnabled();
                }
            }
        }
    }
}
