/*
 * Exposes play and stop calls for the AudioSource on this GameObject.
 */
using UnityEngine;

public class MenuUIMusic : MonoBehaviour {

	AudioSource source;

	public float volume = 1f;

	void Awake () {
		source = GetComponent<AudioSource>();
	}

	public void PlayMenuUIMusic () {
		source.Play ();
	}

	public void StopMenuUIMusic () {
		source.Stop ();
	}
}
