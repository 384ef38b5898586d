/*
 * Plays one randomly chosen clip from an array, at the main camera's position by default or at a
 * given point, optionally routed through a mixer group by way of a SoundClip.
 */
using UnityEngine;
using UnityEngine.Audio;

public static class AudioExtensions {
	public static void PickOneAndPlay(this AudioClip[] array) {
		PickOneAndPlay(array, Camera.main.transform.position);
	}

	public static void PickOneAndPlay(this AudioClip[] array, AudioMixerGroup mixer) {
		PickOneAndPlay(array, Camera.main.transform.position, mixer);
	}

	public static void PickOneAndPlay(this AudioClip[] array, Vector3 point) {
		if (array.Length == 0)
			return;

		AudioSource.PlayClipAtPoint(array[Random.Range(0, array.Length)], point);
	}

	public static void PickOneAndPlay(this AudioClip[] array, Vector3 point, AudioMixerGroup mixer) {
		if (array.Length == 0)
			return;

		// Unlike the point-only overload, this builds a SoundClip so that the mixer group and full
		// volume apply.
		var sound = new SoundClip();

		sound.sound = array.RandomElement();
		sound.mixer = mixer;
		sound.volume = 1f;
		sound.PlayAtPoint(point);
	}
}
