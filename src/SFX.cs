/*
 * Asset pairing an audio clip with its own volume factor; TryPlayClip hands the asset to the
 * shared SFX manager to play.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SFX")]
public class SFX : ScriptableObject {
	[SerializeField] AudioClip _clip;
	[SerializeField] float _volume_scale;

	public AudioClip clip { get { return _clip; } }
	public float volume_scale { get { return _volume_scale; } }

	public void TryPlayClip() {
		SFXManager.PlaySFX(this);
	}
}
