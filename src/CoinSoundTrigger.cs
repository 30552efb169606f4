/*
 * Plays the coin clip on a shared AudioSource, found by name, when a Player-tagged collider enters
 * this trigger.
 */
using UnityEngine;

public class CoinSoundTrigger : MonoBehaviour {

	AudioSource coinSound;
	public AudioClip clip;

	/// <summary>
	/// Low and high bounds are equal, so volume is always 0.6 and pitch always 1.8.
	/// </summary>
	float volLowRange = .6f;
	float volHighRange = .6f;
	float lowPitchRange = 1.8f;
	float highPitchRange = 1.8f;

	// Use this for initialization
	void Awake () {
		coinSound = GameObject.Find("CoinSound").GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		if(col.gameObject.CompareTag ("Player"))
		{
			float vol = Random.Range (volLowRange,volHighRange);
			float pitch = Random.Range (lowPitchRange,highPitchRange);
			coinSound.pitch = pitch;
			coinSound.PlayOneShot(clip, vol);
		}
	

	}
}
