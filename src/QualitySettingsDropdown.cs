/*
 * Fills a dropdown with one option per Unity quality level and selects the current level. Each
 * option uses a localized name when a "QUALITY_" key resolves and the level's own name otherwise.
 * Each change switches to the chosen level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsDropdown : MonoBehaviour
{
    [SerializeField]
    private Dropdown m_Dropdown = null;

    void Awake()
    {
        if (!m_Dropdown)
        {
            throw new System.NullReferenceException("Dropdown must be assigned for the QualitySettingsDropdown script");
        }

        int index = 0;
        List<Dropdown.OptionData> optionsname = new List<Dropdown.OptionData>();

        foreach (string key in GetQualityNamesLocalizedKeys())
        {
            bool success;
            // index runs in step with QualitySettings.names, so the fallback name belongs to the
            // same level as the key.
            string localizedName = Localized.GetString(key, out success);

            if(success)
            {
                optionsname.Add(new Dropdown.OptionData(localizedName));
            }
            else
            {
                optionsname.Add(new Dropdown.OptionData(QualitySettings.names[index]));
            }
            ++index;
        }

        m_Dropdown.onValueChanged.AddListener(OnQualityChanged);
        m_Dropdown.options = optionsname;
        // The listener is already attached, so if the current level differs from the initial
        // selection the handler runs and sets that same level again.
        m_Dropdown.value = QualitySettings.GetQualityLevel();
    }

    void Reset()
    {
        m_Dropdown = GetComponent<Dropdown>();
    }

    public static IEnumerable<string> GetQualityNamesLocalizedKeys()
    {
        string[] qualitySettings = QualitySettings.names;

        for (int i = 0; i < qualitySettings.Length; ++i)
        {
            // Names are upper-cased with invariant rules, so a level named "Very High" gives the
            // key "QUALITY_VERY HIGH", space included.
            yield return "QUALITY_" + qualitySettings[i].ToUpperInvariant();
        }
    }

    void OnQualityChanged(int qualityLevel)
    {
        QualitySettings.SetQualityLevel(qualityLevel);
    }
}
