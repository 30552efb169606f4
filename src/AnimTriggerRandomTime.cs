/*
 * Fires the named Animator trigger at random intervals while enabled; OnEnable starts the loop
 * only if Awake found an Animator, and OnDisable stops it.
 */
using System.Collections;
using UnityEngine;

public class AnimTriggerRandomTime : MonoBehaviour
{
	public string _triggerName;
	public float _minTime;
	public float _maxTime;

	private Animator _animator;
	private bool _running = true;
	
	private void Awake()
	{
		_animator = GetComponent<Animator>();
		if (!_animator)
			_running = false;
	}

	private void OnEnable()
	{
		if(_animator)
			StartCoroutine(Blink());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator Blink()
	{
		while (_running)
		{
			// Each wait is drawn afresh between _minTime and _maxTime.
			yield return new WaitForSeconds(Random.Range(_minTime, _maxTime));
			_animator.SetTrigger(_triggerName);
		}
	}
}
