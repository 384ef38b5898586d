/// <summary>
/// UnityEngine.PlayerPrefs plus booleans stored as 0/1.
/// </summary>
public static class PlayerPrefs
{
    /// <summary>
    /// Any nonzero stored int reads as true. The default goes through the same 0/1 encoding, so a
    /// missing key returns it unchanged.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    /// <summary>
    /// Only 1 or 0 is written, in the int slot, so GetInt on the same key sees the same number.
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// The remaining members forward to UnityEngine.PlayerPrefs, with defaults of 0, 0f and an
    /// empty string for an absent key.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0) { return UnityEngine.PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { UnityEngine.PlayerPrefs.SetInt(key, value); }
    public static float GetFloat(string key, float defaultValue = 0f) { return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue); }
    public static void SetFloat(string key, float value) { UnityEngine.PlayerPrefs.SetFloat(key, value); }
    public static string GetString(string key, string defaultValue = "") { return UnityEngine.PlayerPrefs.GetString(key, defaultValue); }
    public static void SetString(string key, string value) { UnityEngine.PlayerPrefs.SetString(key, value); }
    public static bool HasKey(string key) { return UnityEngine.PlayerPrefs.HasKey(key); }
    public static void DeleteKey(string key) { UnityEngine.PlayerPrefs.DeleteKey(key); }
}
