/*
 * While Input.enableInput is true, checks each frame for any key, for listed key codes or for
 * named input buttons. On the first hit it clicks the linked button and fires the custom events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InvokeEventsOnInput : MonoBehaviour
{
    [SerializeField]
    private Button m_Button = null;
    [SerializeField]
    bool m_AnyKey = false;
    [NotEditable(NotEditableIn.All)]
    [SerializeField, Tooltip("Obsolete")]
    private List<KeyCode> m_Keys = new List<KeyCode>();
    [SerializeField]
    private List<string> m_Buttons = new List<string>();
    [SerializeField]
    private UnityEvent m_CustomEvents = new UnityEvent();

    void Awake()
    {
        if (m_Keys.Count > 0)
        {
            Debug.LogWarning("You are using the obsolete Keys property that will soon be removed, use instead Buttons");
        }
    }

    void Update()
    {
        if (!Input.enableInput)
        {
            return;
        }

        // In any-key mode the key and button lists are never checked.
        if (m_AnyKey)
        {
            if (Input.anyKeyDown)
            {
                Invoke();
            }

            return;
        }

        foreach (var key in m_Keys)
        {
            if (Input.GetKeyDown(key))
            {   
                Invoke();
                // Returning on the first match fires the events at most once per frame, even when
                // several keys go down together.
                return;
            }
        }

        foreach (string button in m_Buttons)
        {
            if (Input.GetButtonDown(button))
            {
                Invoke();
                return;
            }
        }
    }

    void Reset()
    {
        m_Button = GetComponent<Button>();
    }

    /// <summary>
    /// The button's onClick is invoked directly, whether or not the button is interactable.
    /// </summary>
    void Invoke()
    {
        if (m_Button)
        {
            m_Button.onClick.Invoke();
        }

        m_CustomEvents.Invoke();
    }
}
