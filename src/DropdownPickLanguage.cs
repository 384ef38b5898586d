/*
 * Lists the configured languages in a dropdown and preselects the one whose value matches
 * Localized.PreferredLanguage. When the user picks one, it stores and loads that language, reloads
 * the scene, and reopens the options screen once the new scene has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DropdownPickLanguage : MonoBehaviour
{
    [System.Serializable]
    struct LanguageItem
    {
        public LocalizedString text;
        public Sprite image;
        public string value;
    }

    [SerializeField]
    private Dropdown m_Dropdown = null;

    [SerializeField]
    private LanguageItem[] m_SupportedLanguages = null;

    void Awake()
    {
        if (!m_Dropdown)
        {
            m_Dropdown = GetComponent<Dropdown>();
        }

        var preferredLanguage = Localized.PreferredLanguage;
        // Stays -1 if no item matches the preferred language; if several items match, the last one
        // wins.
        int selectedValue = -1;

        var dropdownOptions = new List<Dropdown.OptionData>(m_SupportedLanguages.Length);
        for (int i = 0; i < m_SupportedLanguages.Length; i++)
        {
            LanguageItem item = m_SupportedLanguages[i];

            dropdownOptions.Add(new Dropdown.OptionData(item.text, item.image));

            if (item.value.Equals(preferredLanguage))
            {   
                selectedValue = i;
            }
        }

        m_Dropdown.options = dropdownOptions;
        // Set before the listener is added, so the preselection does not start a language change
        // and a reload.
        m_Dropdown.value = selectedValue;

        m_Dropdown.onValueChanged.AddListener(ChangeToLanguage);
    }

    public void ChangeToLanguage(int index)
    {
        if (m_SupportedLanguages == null)
        {
            return;
        }

        // Indices past the end of the list are ignored here.
        if (m_SupportedLanguages.Length <= index)
        {
            return;
        }

        // The assignment stores the picked value as the preferred language and passes that same
        // value to Load.
        Localized.Load(Localized.PreferredLanguage = m_SupportedLanguages[index].value);
        ReloadLevel();
    }

    public void ReloadLevel()
    {
        Transition.Reload();
        // The static handler unsubscribes itself on its first call, so each reload reopens the
        // options once.
        SceneManager.sceneLoaded += OnSceneLoaded_ReopenOptions;
    }

    static void OnSceneLoaded_ReopenOptions(Scene scene, LoadSceneMode mode)
    {
        CoroutinesMananger.Start(ReopenOptionsDelayed());
        SceneManager.sceneLoaded -= OnSceneLoaded_ReopenOptions;
    }

    static IEnumerator ReopenOptionsDelayed()
    {
        // Waits one frame after the scene-loaded callback before opening the options.
        yield return null;
        OptionsScript.Open();
    }
}
