/*
 * Plays a random clip from _envSounds at volume 1.2 to 1.4 when a Player-tagged collider enters.
 */
using UnityEngine;

public class EnvSoundTrigger : MonoBehaviour {

	public AudioClip[] _envSounds;
	AudioSource source;


	float volLowRange = 1.2f;
	float volHighRange = 1.4f;

	// Use this for initialization
	void Awake () {
		source = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		if(col.gameObject.CompareTag ("Player"))
		{
			float vol = Random.Range (volLowRange,volHighRange);
			// The integer range excludes Length, so the index stays valid.
			int clipIndex = Random.Range (0,_envSounds.Length);
			source.PlayOneShot(_envSounds[clipIndex], vol);

		}
	

	}
}
