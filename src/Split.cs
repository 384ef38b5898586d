/*
 * Obsolete module whose only behaviour is logging an unsupported warning at Start.
 */
using UnityEngine;

[System.Obsolete]
public class Split : Module
{
    public float angle;

    void Start()
    {
        Debug.LogWarning("Split is not longer supported");
    }
}
