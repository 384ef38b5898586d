using UnityEngine;

/// <summary>
/// One-shot effects through AudioSource.PlayClipAtPoint, and the game's volume settings in
/// decibels kept in PlayerPrefs.
/// </summary>
public static class Sonorize2D
{
    public const float defaultMasterVolume = 0f;
    public const float defaultMusicVolume = 0f;
    public const float defaultEffectsVolume = 0f;

    public static float masterVolume
    {
        get { return PlayerPrefs.GetFloat("MASTER_VOLUME", defaultMasterVolume); }
        set { PlayerPrefs.SetFloat("MASTER_VOLUME", value); }
    }

    public static float musicVolume
    {
        get { return PlayerPrefs.GetFloat("MUSIC_VOLUME", defaultMusicVolume); }
        set { PlayerPrefs.SetFloat("MUSIC_VOLUME", value); }
    }

    public static float effectsVolume
    {
        get { return PlayerPrefs.GetFloat("EFFECTS_VOLUME", defaultEffectsVolume); }
        set { PlayerPrefs.SetFloat("EFFECTS_VOLUME", value); }
    }

    /// <summary>
    /// Amplitude of a gain in decibels: 10^(dB/20).
    /// </summary>
    public static float ToLinear(float decibel)
    {
        return Mathf.Pow(10f, decibel / 20f);
    }

    public static void Play(AudioClip clip)
    {
        Play(clip, 1f);
    }

    /// <summary>
    /// Plays at the main camera, or at the origin when there is none.
    /// </summary>
    public static void Play(AudioClip clip, float volume)
    {
        Camera camera = Camera.main;
        Play(clip, camera ? camera.transform.position : Vector3.zero, volume);
    }

    public static void Play(AudioClip clip, Vector3 position, float volume)
    {
        if (!clip)
            return;

        AudioSource.PlayClipAtPoint(clip, position, volume * ToLinear(masterVolume + effectsVolume));
    }
}
