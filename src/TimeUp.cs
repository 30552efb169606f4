/*
 * Plays one random clip from _endSounds at source volume 0.3; the exclusive integer upper bound
 * keeps the index valid.
 */
using UnityEngine;

public class TimeUp : MonoBehaviour {

	AudioSource source;
	public AudioClip[] _endSounds;

	public float volume = 1f;

	void Awake () {
		source = GetComponent<AudioSource>();
	}
	public void PlayEndSound () {
		source.volume = 0.3f;
		int clipIndex = Random.Range(0, _endSounds.Length);
		source.PlayOneShot(_endSounds[clipIndex]);

	}
}
