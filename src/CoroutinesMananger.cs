/*
 * Runs coroutines on one hidden host component that is created on first use and kept across scene
 * loads; pass Stop a handle returned by Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutinesMananger : MonoBehaviour
{
    static CoroutinesMananger global;

    private static CoroutinesMananger GetGlobal()
    {
        // Unity's null check also catches a destroyed host, so a destroyed host gets rebuilt.
        if (!global)
        {
            GameObject obj = new GameObject();
            obj.hideFlags = HideFlags.HideAndDontSave;

            DontDestroyOnLoad(obj);
            global = obj.AddComponent<CoroutinesMananger>();
        }

        return global;
    }

    public static Coroutine Start(IEnumerator routine)
    {
        return GetGlobal().StartCoroutine(routine);
    }

    public static void Stop(Coroutine routine)
    {
        GetGlobal().StopCoroutine(routine);
    }    
}
