using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows its object only the first time an object with the same key starts in a session; Enable
/// lets the key show once more.
/// </summary>
public class DisableByTheRestOfTheSession : MonoBehaviour
{
    static readonly HashSet<string> shown = new HashSet<string>();

    [SerializeField]
    string m_Key = "";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetSession()
    {
        shown.Clear();
    }

    void Start()
    {
        if (!shown.Add(m_Key))
        {
            gameObject.SetActive(false);
        }
    }

    public static void Enable(string key)
    {
        shown.Remove(key);
    }
}
