/*
 * Drives the player's tube: new touches push it away from the finger, a rock hit pops it and ends
 * the level, and Sleep puts it to sleep. The global events "StartScreen", "StartLevel" and
 * "EndLevel" reset the rigidbody and set GameManager.IsPlaying. UpdateInput is public and not
 * called here, so its caller passes whether play is live. HandleCollisionAt and Sleep both set
 * _hasHitRock, which blocks further collisions until OnStartLevel clears it. LoadCharacterModels
 * rebuilds the visible character and tube from CharacterManager's current choices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELSALIO;
using UnityEngine.Serialization;

public class PlayerController : MonoBehaviour 
{
	public Transform _characterRoot;
	public Transform _tubeRoot;

	public Transform _gasEffect;
	public Transform _sleepEffect;

	public float _touchForce = 300f;
	private Rigidbody2D _rigidbody;

	private Vector3 _orientation = new Vector3(0,0,1);
	private Dictionary<int, Vector2> _touchOrigin = new Dictionary<int, Vector2>();

	/// <summary>
	/// Recorded in OnStartLevel, and GetDistanceTravelled measures height from it.
	/// </summary>
	private Vector3 _startPosition;
	public Vector3 StartingPosition {get{ return _startPosition;}}

	/// <summary>
	/// Latch set by a collision or by Sleep. While it is set, HandleCollisionAt does nothing, and
	/// only OnStartLevel clears it.
	/// </summary>
	private bool _hasHitRock = false;

	[FormerlySerializedAs("volume")]
	public float _volume = 1.0f;

	public AudioClip[] _tapSounds;
	
	private AudioSource _source;
	private SoundManager _soundmanager;

	void Awake() 
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		// Stays kinematic until StartLevel, so the tube holds still on the start screen.
		_rigidbody.isKinematic = true;

		_source = GetComponent<AudioSource>();
		_soundmanager = GameObject.FindObjectOfType<SoundManager>();
	}

	void Start()
	{
		_rigidbody.rotation = 180.0f;

		LoadCharacterModels();
	}

	void OnEnable() 
	{ 
		EventManager.AddListener("EndLevel", OnEndLevel);
		EventManager.AddListener("StartLevel", OnStartLevel);
		EventManager.AddListener("StartScreen", OnStartScreen);
	}

	void OnDisable() 
	{ 
		EventManager.RemoveListener("EndLevel", OnEndLevel);
		EventManager.RemoveListener("StartLevel", OnStartLevel);
		EventManager.RemoveListener("StartScreen", OnStartScreen);
	}

	private void HandleTouch(Vector3 touchPos, bool isPlaying)
	{
		if (GameManager.Instance.IsPaused)
		{
			return;
		}

		Vector3 wp = touchPos;
		Ray ray = Camera.main.ScreenPointToRay(wp);
		wp.z = -Camera.main.transform.position.z;
		// Projects the screen touch onto the z plane through the tube, so localFinger is a world
		// point level with the tube.
		Plane oPlane = new Plane(Vector3.forward, transform.position);
		float d = 0f;
		oPlane.Raycast(ray, out d);

		Vector3 localFinger = ray.GetPoint(d);

		// Points from the finger to the tube, so the force pushes the tube away from the touch.
		Vector3 unitD = transform.position - localFinger;
		var fingerDistanceToCenter = unitD.magnitude;

		Vector3 force = unitD.normalized;

		// Touches within 1 unit of the tube's centre push nothing and make no ripple.
		if (fingerDistanceToCenter > 1.0f && isPlaying)
		{
			// Full force up to 1.2 units, then it falls off with distance. At 2.4 units clampPower
			// is 0.5, giving 150 with the default _touchForce of 300.
			var clampPower = Mathf.Min(1.0f, 1.2f / fingerDistanceToCenter);

			_rigidbody.AddForce((force * _touchForce * clampPower));
			// The sign of the impulse spin depends on which side of the tube, in x, the finger
			// lands.
			_rigidbody.AddTorque(Mathf.Sign(-unitD.x) * 0.1f, ForceMode2D.Impulse);
		}

		// The ripple and tap sound also play when isPlaying is false.
		if (fingerDistanceToCenter > 1.0f)
		{
			// spawn a ripple at that position
			GameObject ripplePrefab = Resources.Load("Ripple") as GameObject;
			GameObject ripple = Instantiate(ripplePrefab);
			ripple.transform.position = localFinger;

			// play a sound
			int soundIndex = Random.Range(0, _tapSounds.Length);
			_source.pitch = 1.0f;
			_source.volume = 0.1f;
			_source.PlayOneShot(_tapSounds[soundIndex]);
		}
	}

	public void UpdateInput(bool isPlaying)
	{
		//Debug key press to force player death either while flying up level or before playing
		if (Input.GetKeyDown(KeyCode.D))
		{
			GameManager.Instance.KillPlayer();
			GameManager.Instance.EndLevel();
		}

		// Only touches that begin this frame count, so held or moving fingers push nothing.
		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				HandleTouch(Input.GetTouch(i).position, isPlaying);
			}
		}
	}

	public float GetDistanceTravelled()
	{
		// Positive above the start height, and meaningful only after OnStartLevel has set
		// _startPosition.
		return this.transform.position.y - _startPosition.y;
	}

	public void HandleCollisionAt(Vector3 position)
	{
		if (_hasHitRock)
		{
			return;
		}

		_hasHitRock = true;

		// Play stops at once, and Explode calls EndLevel two seconds later.
		GameManager.Instance.IsPlaying = false;

		_soundmanager.PlaySound("TUBE_POP_FLY1",1f,1f);

		// Places the gas at the hit point facing the tube, tilts it 45 degrees and shifts it 0.5
		// along world -z. It is then parented to the tube root so it moves with the tube.
		var gas = Instantiate(_gasEffect);
		gas.position = position;
		gas.LookAt(transform.position, -Vector3.forward);
		gas.Rotate(new Vector3(45f,0f,0f), Space.Self);
		gas.Translate(0f, 0f, -0.5f, Space.World);
		gas.transform.SetParent(_tubeRoot.transform);

		GameManager.Instance.KillPlayer();

		// Both coroutines run side by side: the tube is flung and spun while the end-of-level
		// timer counts down.
		StartCoroutine(ApplyForce(position));
		StartCoroutine(Explode());
	}

	IEnumerator ApplyForce(Vector3 fromPosition)
	{		
		var camfollow = Camera.main.transform.parent.GetComponent<Camera2DFollow>();
		camfollow.DetachFromTarget();

		var force = gameObject.AddComponent<ConstantForce2D>();
		// Pushes away from the hit point in the tube's local frame at 200 per unit of offset. A
		// hit at local (-0.5, 0, 0) gives a force of (100, 0, 0).
		force.relativeForce = -transform.InverseTransformPoint(fromPosition) * 200;
		force.torque = Random.value > 0.5f ? -150 : 150;

		// Shrinks by 2% each frame until the squared length is 10 or less, then removes the
		// component, torque included. Starting from a length of 100, this takes about 171 frames.
		while (force.relativeForce.sqrMagnitude > 10f)
		{
			 force.relativeForce *= 0.98f;
			yield return null;
		}

		Destroy(force);
	}

	public IEnumerator Explode()
	{
		yield return new WaitForSeconds(2f);
		GameManager.Instance.EndLevel();
	}

	public void LoadCharacterModels()
	{
		CharacterManager cManager = GameObject.FindObjectOfType<CharacterManager>();

		// Old models are cleared first, so repeated calls leave one character and one tube.
		foreach (Transform child in _characterRoot)
		{
			Destroy(child.gameObject);
		}

		foreach (Transform child in _tubeRoot)
		{
			Destroy(child.gameObject);
		}

		// Clamping keeps a stored selection index inside the list bounds.
		int characterIndex = Mathf.Clamp(cManager.CurrentCharacterIndex, 0, cManager._characterData.Count - 1);
		int tubeIndex = Mathf.Clamp(cManager.CurrentTubeIndex, 0, cManager._tubeData.Count - 1);

		var characterModel = Instantiate(cManager._characterData[characterIndex].GameModel);
		var tubeModel = Instantiate(cManager._tubeData[tubeIndex].GameModel);
		var mat = cManager._tubeData[tubeIndex].Material;

		characterModel.transform.SetParent(_characterRoot, false);
		tubeModel.transform.SetParent(_tubeRoot, false);
		tubeModel.GetComponentInChildren<Renderer>().material =  mat;

		_sleepEffect.gameObject.SetActive(false);
	}

	public void Sleep()
	{
		_sleepEffect.gameObject.SetActive(true);
		// Setting the latch here also stops later rock hits from popping a sleeping tube.
		_hasHitRock = true;

		GetComponentInChildren<AnimTriggerRandomTime>().GetComponent<Animator>().SetTrigger("Sleep");

		var camfollow = Camera.main.GetComponentInParent<Camera2DFollow>();
		camfollow.DriftUpFromTarget();

		var soundmanager = GameObject.FindObjectOfType<SoundManager>();
		soundmanager.PlaySound("SLEEP",1f,0.9f);
	}

	private void OnStartScreen()
	{
		var camFollow = Camera.main.GetComponentInParent<Camera2DFollow>();

		if (camFollow)
		{
			camFollow.enabled = true;
		}

		// Restores the start pose and makes the body kinematic so it hangs still.
		_rigidbody.rotation = 180.0f;
		_rigidbody.isKinematic = true;
		_sleepEffect.gameObject.SetActive(false);
	}

	private void OnStartLevel()
	{
		var camFollow = Camera.main.GetComponentInParent<Camera2DFollow>();

		if (camFollow)
		{
			camFollow.enabled = true;
		}

		_rigidbody.rotation = 180.0f;
		// Turns physics on, clears the hit latch and records the height origin for the new run.
		_rigidbody.isKinematic = false;
		_hasHitRock = false;

		GameManager.Instance.IsPlaying = true;

		_startPosition = this.transform.position;
		
	}

	private void OnEndLevel()
	{
		GameManager.Instance.IsPlaying = false;
	}
}
