/*
 * Exposes play and stop calls for the AudioSource on this GameObject.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {

	AudioSource source;

	public float volume = 1f;

	void Awake () {
		source = GetComponent<AudioSource>();
	}

	public void PlayPlayMusic () {
		source.Play ();
	}

	public void StopPlayMusic () {
		source.Stop ();
	}
}
