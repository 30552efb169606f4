/*
 * Plays the carrot clip on a shared AudioSource, found by name, when a Player-tagged collider
 * enters this trigger.
 */
using UnityEngine;

public class CarrotSoundTrigger : MonoBehaviour {

	AudioSource carrotSound;
	public AudioClip clip;

	/// <summary>
	/// Low and high bounds are equal, so volume is always 0.4 and pitch always 1.5.
	/// </summary>
	float volLowRange = .4f;
	float volHighRange = .4f;
	float lowPitchRange = 1.5f;
	float highPitchRange = 1.5f;

	// Use this for initialization
	void Awake () {
		carrotSound = GameObject.Find("CarrotSound").GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		if(col.gameObject.CompareTag ("Player"))
		{
			float vol = Random.Range (volLowRange,volHighRange);
			float pitch = Random.Range (lowPitchRange,highPitchRange);
			carrotSound.pitch = pitch;
			carrotSound.PlayOneShot(clip, vol);
		}
	

	}
}
