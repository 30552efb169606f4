using UnityEngine;

public class TimerWarning : MonoBehaviour {

	AudioSource source;
	public float delay;
	private float timer;

	public float volume = 1f;

	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (timer < 0)
		{
			source.volume = 1;
			source.Play();
			timer = delay;
		}
		timer -= Time.deltaTime;
	}

	void OnEnable()
	{
		// Starting at zero, the first beep plays on the second Update, then every delay seconds.
		timer = 0;
	}
}
