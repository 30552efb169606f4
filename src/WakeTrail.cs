/*
 * Grows and fades a sprite over _lifetime seconds, then destroys it. Scale goes from one to
 * _finalScale and alpha falls from 0.5 to 0.
 */
using UnityEngine;

public class WakeTrail : MonoBehaviour 
{
	public float _lifetime = 1f;
	public Vector3 _finalScale = Vector3.one;

	private SpriteRenderer _spriteRenderer;
	private float _timeToLive;

	// Use this for initialization
	void Start () 
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_timeToLive = _lifetime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		_timeToLive -= Time.deltaTime;

		if (_timeToLive <= 0)
		{
			this.enabled = false;
			Destroy(gameObject);
		}

		// Halfway through a 1 s life, the scale is midway and alpha is 0.25.
		transform.localScale = Vector3.Lerp(Vector3.one, _finalScale, 1f - (_timeToLive / _lifetime));
		_spriteRenderer.color = new Color(1, 1, 1, (_timeToLive / _lifetime) * 0.5f);
	}
}
