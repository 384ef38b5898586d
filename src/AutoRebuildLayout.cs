/*
 * Rebuilds the layout of this object's RectTransform when it is enabled, after waiting a set
 * number of frames. It either rebuilds at once or only marks the layout for the next layout pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AutoRebuildLayout : MonoBehaviour
{
    [SerializeField, Tooltip("Delay in frames")]
    private int m_Delay;
    [SerializeField]
    private bool m_Immediate = true;
    [SerializeField]
    private bool m_OnEnable = true;

    void OnEnable()
    {
        if (m_OnEnable)
            StartCoroutine(DelayedRebuild());
    }

    IEnumerator DelayedRebuild()
    {
        // Each null yield waits one frame, so a delay of 0 or less rebuilds in the same frame as
        // OnEnable.
        for (int i = 0; i < m_Delay; ++i)
        {
            yield return null;
        }

        if (m_Immediate)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        }
        else
        {
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }
}
