using UnityEngine;

/// <summary>
/// A text key set in the inspector; reads as its text in the preferred language, or as the key
/// itself when the language lacks it.
/// </summary>
[System.Serializable]
public class LocalizedString
{
	[SerializeField]
	string m_Key;

	public LocalizedString()
	{
	}

	public LocalizedString(string key)
	{
		m_Key = key;
	}

	public string Value
	{
		get { return Localized.GetStringDefault(m_Key, m_Key); }
	}

	public static implicit operator string(LocalizedString text)
	{
		return text == null ? null : text.Value;
	}
}
