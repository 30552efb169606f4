/*
 * Each ripple plays one particle burst when created, using a child particle system configured in
 * Awake.
 */
using UnityEngine;

public class Ripple : MonoBehaviour 
{
	const float ThetaScale = 0.04f;
	const float Duration = 2.0f;

	public GameObject rippleParticlePrefab;

	private int _size;
	private LineRenderer _lineRenderer;

	private float _startTime;
	private Vector3[] _ripplePointsList;

	private float _radius = 3.0f;

	void Awake()
	{
		_startTime = Time.time;
		var particles = Instantiate(rippleParticlePrefab);
		particles.transform.SetParent(transform, false);

		var mainModule = particles.GetComponentInChildren<ParticleSystem>().main;
		// Duration 2 plus 1 makes the system run for 3 seconds.
		mainModule.duration = Duration + 1.0f;

		var shapeModule = particles.GetComponentInChildren<ParticleSystem>().shape;
		// The shape radius uses the initial _radius of 3.
		shapeModule.radius = _radius;

		var emissionModule = particles.GetComponentInChildren<ParticleSystem>().emission;
		emissionModule.burstCount = 1;

		// A single burst at time zero emits 100 particles.
		emissionModule.SetBurst(0, new ParticleSystem.Burst(0f, 100));

		particles.GetComponentInChildren<ParticleSystem>().Play();
	}

	void Update()
	{
		_radius = (Time.time - _startTime) * 2f;
	}
}
