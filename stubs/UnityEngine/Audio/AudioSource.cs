// Stand-in for UnityEngine.AudioClip and AudioSource (Unity engine): play state on the clock, no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] AudioMixerGroup OutputAudioMixerGroup;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get => m_audioClip; set => m_audioClip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => OutputAudioMixerGroup; set => OutputAudioMixerGroup = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        // Stand-in addition: every clip given to PlayOneShot, in order.
        public List<AudioClip> oneShotClips { get; } = new List<AudioClip>();

        // Playing until the clip's length has passed on the unscaled clock (audio ignores timeScale).
        public bool isPlaying => m_Playing && isActiveAndEnabled && m_audioClip != null
            && (m_Loop || Time.unscaledTime - m_StartTime < m_audioClip.length);
        public void Play() { m_Playing = true; m_StartTime = Time.unscaledTime; }
        public void Stop() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) => oneShotClips.Add(clip);

        // As Unity: a "One shot audio" object, destroyed when the clip ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }
}
