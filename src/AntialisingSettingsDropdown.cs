/*
 * Fills a dropdown with four anti-aliasing choices and selects the stored choice. On each change
 * it applies the choice to QualitySettings.antiAliasing and saves it in PlayerPrefs under
 * "ANTIALISING_LEVEL". The dropdown and PlayerPrefs both hold the enum index, and the two static
 * converters turn it into and out of the sample count that QualitySettings uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class AntialisingSettingsDropdown : MonoBehaviour
{
    /// <summary>
    /// Values follow the order of the options built in Awake, so a dropdown index and an enum value
    /// can be used in place of each other.
    /// </summary>
    public enum AntialisingEnum
    {
        NONE = 0,
        MSAA_2X = 1,
        MSAA_4X = 2,
        MSAA_8X = 3
    }

    /// <summary>
    /// Built on the first Awake and then shared by every instance; only the "None" label goes
    /// through localization.
    /// </summary>
    static string[] antialisingNames = null;

    public static int defaultAntialisingLevel
    {
        get { return (int)FromQualitySettingsAntiAliasing(QualitySettings.antiAliasing); }
    }

    public static int antialisingLevel
    {
        get
        {
            // With nothing stored, this falls back to the level read from the current
            // QualitySettings, so a first run shows what is actually active.
            return PlayerPrefs.GetInt("ANTIALISING_LEVEL", defaultAntialisingLevel);
        }

        set
        {
            QualitySettings.antiAliasing = ToQualitySettingsAntiAliasing((AntialisingEnum)value);
            PlayerPrefs.SetInt("ANTIALISING_LEVEL", value);
        }
    }

    [SerializeField]
    private Dropdown m_Dropdown = null;

    void Awake()
    {
        if (antialisingNames == null)
        {
            antialisingNames = new string[4] { Localized.GetStringDefault("ANTIALISING_NONE", "None"),
                                               "MSAA 2x", "MSAA 4x", "MSAA 8x" };
        }

        if (!m_Dropdown)
        {
            throw new System.NullReferenceException("Dropdown must be assigned for the QualitySettingsDropdown script");
        }

        var options = new System.Collections.Generic.List<Dropdown.OptionData>();

        foreach (var name in antialisingNames)
        {
            options.Add(new Dropdown.OptionData(name));
        }

        m_Dropdown.onValueChanged.AddListener(OnAntialisingChanged);

        m_Dropdown.options = options;
        // The listener is already attached, so if the stored level differs from the dropdown's
        // current selection the handler runs and applies that level to QualitySettings again.
        m_Dropdown.value = antialisingLevel;
    }

    void Reset()
    {
        m_Dropdown = GetComponent<Dropdown>();
    }

    static int ToQualitySettingsAntiAliasing(AntialisingEnum type)
    {
        switch (type)
        {
            case AntialisingEnum.MSAA_2X: return 2;
            case AntialisingEnum.MSAA_4X: return 4;
            case AntialisingEnum.MSAA_8X: return 8;
            // NONE and any other value give 1; FromQualitySettingsAntiAliasing(1) returns NONE, so
            // NONE survives the round trip.
            default: return 1;
        }
    }

    static AntialisingEnum FromQualitySettingsAntiAliasing(int type)
    {
        if (type == 2) return AntialisingEnum.MSAA_2X;
        if (type == 4) return AntialisingEnum.MSAA_4X;
        if (type == 8) return AntialisingEnum.MSAA_8X;

        // Any count other than 2, 4 or 8, for example 0 or 1, reads as NONE.
        return AntialisingEnum.NONE;
    }

    static void OnAntialisingChanged(int antialisingLevel)
    {
        AntialisingSettingsDropdown.antialisingLevel = antialisingLevel;
    }
}
