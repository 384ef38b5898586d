/*
 * Deactivates its GameObject in Awake when the running platform appears in the configured list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableForRuntimePlataform : MonoBehaviour
{
    [SerializeField]
    private List<RuntimePlatform> m_Plataforms;

    void Awake()
    {
        if(m_Plataforms.Contains(Application.platform))
        {
            gameObject.SetActive(false);
        }
    }
}
