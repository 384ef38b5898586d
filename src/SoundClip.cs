using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class SoundClip
{
    public AudioClip sound;
    public AudioMixerGroup mixer;
    [Range(0f, 1f)]
    public float volume = 1f;

    /// <summary>
    /// Plays through a temporary source on the mixer group, removed when the clip ends.
    /// </summary>
    public void PlayAtPoint(Vector3 point)
    {
        if (!sound)
            return;

        var go = new GameObject("One shot audio");
        go.transform.position = point;
        var source = go.AddComponent<AudioSource>();
        source.clip = sound;
        source.outputAudioMixerGroup = mixer;
        source.volume = volume;
        source.Play();
        UnityEngine.Object.Destroy(go, sound.length);
    }
}
