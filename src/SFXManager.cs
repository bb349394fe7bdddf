/*
 * Plays sound effects as one-shots on one audio source, at master × sfx × clip volume. Example:
 * 0.8 × 0.5 × 1 gives 0.4.
 */
using UnityEngine;

public class SFXManager : Singleton<SFXManager> {
	[SerializeField][Range(0, 1)] float sfx_volume;
	[SerializeField][Range(0, 1)] float music_volume;
	[SerializeField][Range(0, 1)] float master_volume;

	[SerializeField] AudioSource source;

	public static void PlaySFX(SFX clip) {
		instance._PlaySFX(clip);
	}

	private void _PlaySFX(SFX clip) {
		source.PlayOneShot(clip.clip, master_volume * sfx_volume * clip.volume_scale);
	}
}
