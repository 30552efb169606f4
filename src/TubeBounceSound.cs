/*
 * Plays the wall-bounce clip on a shared AudioSource, found by name, on every 2D collision, with
 * volume from 0.4 to 0.5 and pitch from 1.5 to 1.7.
 */
using UnityEngine;

public class TubeBounceSound : MonoBehaviour {

	AudioSource wallBounceSound;
	public AudioClip wallBounce;

	float volLowRange = .4f;
	float volHighRange = .5f;
	float lowPitchRange = 1.5f;
	float highPitchRange = 1.7f;

	// Use this for initialization
	void Awake () {
		wallBounceSound = GameObject.Find("WallBounce").GetComponent<AudioSource>();
	}
	
	void OnCollisionEnter2D(Collision2D Coll)
	{
		float vol = Random.Range(volLowRange, volHighRange);
		float pitch = Random.Range(lowPitchRange, highPitchRange);
		// Pitch is set on the shared source itself, so it carries over to whatever plays on it
		// next.
		wallBounceSound.pitch = pitch;
		wallBounceSound.PlayOneShot(wallBounce, vol);
	}
}
