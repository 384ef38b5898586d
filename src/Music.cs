using System.Collections;
using UnityEngine;

/// <summary>
/// Background music that keeps playing across scene loads. A scene's Music takes over unless the
/// playing one already plays the same clip.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
    static Music current;

    [SerializeField]
    float m_FadeoutDuration = 1f;

    AudioSource source;
    float baseVolume;
    float fade = 1f;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        if (current && current != this)
        {
            if (current.source.isPlaying && current.source.clip == source.clip)
            {
                Destroy(gameObject);
                return;
            }
            Destroy(current.gameObject);
        }
        current = this;
        baseVolume = source.volume;
        DontDestroyOnLoad(gameObject);
        UpdateVolume();
        source.Play();
    }

    void Update()
    {
        UpdateVolume();
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    void UpdateVolume()
    {
        source.volume = baseVolume * fade * Sonorize2D.ToLinear(Sonorize2D.masterVolume + Sonorize2D.musicVolume);
    }

    /// <summary>
    /// Fades the playing music to silence and stops it.
    /// </summary>
    public static void FadeoutMusic()
    {
        if (current && current.source.isPlaying)
            current.StartCoroutine(current.Fadeout());
    }

    IEnumerator Fadeout()
    {
        float lapsed = 0f;
        while (lapsed < m_FadeoutDuration)
        {
            lapsed += Time.unscaledDeltaTime;
            fade = 1f - Mathf.Clamp01(lapsed / m_FadeoutDuration);
            UpdateVolume();
            yield return null;
        }
        fade = 0f;
        UpdateVolume();
        source.Stop();
    }
}
