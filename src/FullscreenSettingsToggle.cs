/*
 * Links a toggle to Screen.fullScreen in both directions. Clicks change the screen mode, and mode
 * changes made elsewhere are caught by polling each frame and shown on the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullscreenSettingsToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle m_Toggle = null;
    
    /// <summary>
    /// Last fullscreen state shown on the toggle, compared each frame to spot outside changes.
    /// </summary>
    private bool m_Fullscreen;

    void Awake()
    {
        if (!m_Toggle)
        {
            throw new System.NullReferenceException("Toggle must be assigned for the FullscreenSettingsToggle script");
        }

        m_Fullscreen = Screen.fullScreen;

        m_Toggle.isOn = m_Fullscreen;

        m_Toggle.onValueChanged.AddListener(OnFullscreenChange);
    }

    void Update()
    {
        if (m_Fullscreen != Screen.fullScreen)
        {
            m_Fullscreen = Screen.fullScreen;

            var prev = m_Toggle.onValueChanged;
            // The listeners are swapped out while isOn is set, so updating the display does not
            // write back into Screen.fullScreen.
            m_Toggle.onValueChanged = new Toggle.ToggleEvent();
            m_Toggle.isOn = m_Fullscreen;
            m_Toggle.onValueChanged = prev;
        }
    }

    void OnFullscreenChange(bool on)
    {
        Screen.fullScreen = on;
    }

    void Reset()
    {
        m_Toggle = GetComponent<Toggle>();
    }
}
