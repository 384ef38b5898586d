/*
 * Drives three sliders for master, music and effects volume. The sliders use a linear amplitude
 * scale while Sonorize2D stores decibels, so values are converted on the way in and on every
 * change. Each slider runs from -80 dB up to either 3 dB above the channel's default volume or a
 * set maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sonorize2DSettingsVolumeSliders : MonoBehaviour
{
    [System.Serializable]
    public class VolumeSlider
    {
        public Slider slider = null;
        /// <summary>
        /// In decibels; used only when defaultIsMaximum is false.
        /// </summary>
        public float maximum = 0f;
        public bool defaultIsMaximum = true;
    }

    [SerializeField]
    private VolumeSlider m_Master = new VolumeSlider();
    [SerializeField]
    private VolumeSlider m_Music = new VolumeSlider();
    [SerializeField]
    private VolumeSlider m_Effects = new VolumeSlider();

    void Awake()
    {
        // -80 dB converts to 10^-4 = 0.0001, which becomes the slider floor.
        m_Master.slider.minValue = FromDecibel(-80f);
        // For example, a default of 0 dB gives a top of +3 dB, about 1.413 on the slider.
        m_Master.slider.maxValue = FromDecibel(m_Master.defaultIsMaximum ? Sonorize2D.defaultMasterVolume + 3f : m_Master.maximum);
        m_Master.slider.value = FromDecibel(Sonorize2D.masterVolume);
        m_Master.slider.onValueChanged.AddListener((value)=> { Sonorize2D.masterVolume = ToDecibel(value); });

        m_Music.slider.minValue = FromDecibel(-80f);
        m_Music.slider.maxValue = FromDecibel(m_Music.defaultIsMaximum ? Sonorize2D.defaultMusicVolume + 3f : m_Music.maximum);
        m_Music.slider.value = FromDecibel(Sonorize2D.musicVolume);
        m_Music.slider.onValueChanged.AddListener((value) => { Sonorize2D.musicVolume = ToDecibel(value); });

        m_Effects.slider.minValue = FromDecibel(-80f);
        m_Effects.slider.maxValue = FromDecibel(m_Effects.defaultIsMaximum ? Sonorize2D.defaultEffectsVolume + 3f : m_Effects.maximum);
        m_Effects.slider.value = FromDecibel(Sonorize2D.effectsVolume);
        m_Effects.slider.onValueChanged.AddListener((value) => { Sonorize2D.effectsVolume = ToDecibel(value); });
    }

    void Reset()
    {
        // Takes sliders in hierarchy order: the first is master, the second music and the third
        // effects. A channel with no matching slider keeps its current reference.
        Slider[] sliders = GetComponentsInChildren<Slider>();

        if (sliders.Length >= 1) m_Master.slider = sliders[0];
        if (sliders.Length >= 2) m_Music.slider = sliders[1];
        if (sliders.Length >= 3) m_Effects.slider = sliders[2];
    }

    float FromDecibel(float decibel)
    {
        // Decibels to amplitude ratio, 10^(dB/20): -20 dB gives 0.1 and 0 dB gives 1.
        return Mathf.Pow(10f, decibel / 20f);
    }

    float ToDecibel(float value)
    {
        // Inverse of FromDecibel, so 0.1 returns -20 dB; the slider floor of 0.0001 keeps the
        // input above zero.
        return 20f * Mathf.Log10(value);
    }
}
