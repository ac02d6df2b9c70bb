using UnityEngine;

public static class AudioUtils {

	public static void PlaySound(AudioSource source, AudioClip clip) {
		source.PlayOneShot(clip);
	}

}
