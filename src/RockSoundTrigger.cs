/*
 * Restarts this object's AudioSource whenever a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class RockSoundTrigger : MonoBehaviour {

	AudioSource source;

	// Use this for initialization
	void Awake () {
		source = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		if(col.gameObject.CompareTag ("Player"))
		{
			source.Play ();
		}

	}
}
