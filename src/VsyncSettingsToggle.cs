/*
 * Stores a vsync preference in PlayerPrefs, applies it to QualitySettings.vSyncCount at startup
 * and on every change, and links it to a toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class VsyncSettingsToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle m_Toggle = null;

    public static bool vsyncEnabled
    {
        get
        {
            // With no saved value, this reports the current vSyncCount, where any non-zero count
            // counts as enabled.
            return PlayerPrefs.GetBool("VSYNC_ENABLED", QualitySettings.vSyncCount != 0);
        }

        set
        {
            PlayerPrefs.SetBool("VSYNC_ENABLED", value);
            // Enabled always maps to one sync per frame, so higher counts are not kept.
            QualitySettings.vSyncCount = value ? 1 : 0;
        }
    }

    [RuntimeInitializeOnLoadMethod()]
    static void LoadPreferences()
    {
        // Only when a preference was saved, writing it back through the setter applies it to
        // QualitySettings at startup without a toggle in the scene.
        if (PlayerPrefs.HasKey("VSYNC_ENABLED"))
        {
            var prev = vsyncEnabled;
            vsyncEnabled = prev;
        }
    }

    void Awake()
    {
        if(!m_Toggle)
        {
            throw new System.NullReferenceException("Toggle must be assigned for the VsyncSettingsToggle script");
        }

        // Set before the listener is added, so showing the stored value does not write it again.
        m_Toggle.isOn = vsyncEnabled;

        m_Toggle.onValueChanged.AddListener((on) => { vsyncEnabled = on; });
    }

    void Reset()
    {
        m_Toggle = GetComponent<Toggle>();
    }
}
