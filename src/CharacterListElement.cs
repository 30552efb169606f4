/*
 * Animates a list entry between its rest pose and a zoomed pose. SetSelected records the target
 * and re-enables the component, and LateUpdate then advances a shared timer t and calls ZoomIn or
 * ZoomOut.
 */
using UnityEngine;

public class CharacterListElement:MonoBehaviour
{
	/// <summary>
	/// Duration of either zoom, in seconds.
	/// </summary>
	private const float ZoomTime = .1f;
	public Transform _zoomRoot;
	public Transform _characterModel;
	public int _toobIndex;
	private MaterialPropertyBlock _toobMaterialPropertyBlock;
	private bool _isSelected;
	private Coroutine _zoomCoroutine;

	private Vector3 _initialLocalScale;
	private Vector3 _initialLocalPosition;

	private float t;
	private Vector3 _startPos;
	private Vector3 _destinationPos;
	private float _zoomSpeed = .5f;

	void Awake()
	{
		_initialLocalPosition = _zoomRoot.transform.localPosition;
		_initialLocalScale = _zoomRoot.transform.localScale;

	}

	public void SetSelected(bool selected, Transform destination = null)
	{
		// Repeated calls with the same state are ignored, so a running zoom is not restarted.
		if(selected == _isSelected)
			return;

		enabled = true;
		t = 0;
		_isSelected = selected;

		// Deselection needs no endpoints: ZoomOut eases from the current pose back to the values
		// stored in Awake.
		if(!_isSelected)
			return;

		_startPos = _zoomRoot.transform.position;

		if(destination != null)
		{
			_destinationPos = destination.position;
		}
		else
		{
			// Default target keeps the current world y but moves to x 0 and z 8.
			_destinationPos = _zoomRoot.transform.position;
			_destinationPos.x = 0;
			_destinationPos.z = 8;
		}

	}


	void LateUpdate()
	{
		t += Time.deltaTime;

		if(_isSelected)
			ZoomIn();
		else
			ZoomOut();
	}

	void ZoomIn()
	{


		if(t < ZoomTime)
		{
			_zoomRoot.transform.position = Vector3.Lerp(_startPos, _destinationPos, t / ZoomTime);
			// At t=0.05 the root is halfway to the destination and at 1.5 times its rest scale.
			_zoomRoot.transform.localScale = Vector3.Lerp(_initialLocalScale, _initialLocalScale * 2f, t / ZoomTime);
		}
		else
		{
			_zoomRoot.transform.position = _destinationPos;
			_zoomRoot.transform.localScale = _initialLocalScale * 2f;
		}
	}

	void ZoomOut()
	{

		if(t < ZoomTime)
		{
			// Lerping from the current value each frame makes the return finish faster than a
			// linear blend.
			_zoomRoot.transform.localPosition = Vector3.Lerp(_zoomRoot.transform.localPosition, _initialLocalPosition, t / ZoomTime);
			_zoomRoot.transform.localScale = Vector3.Lerp(_zoomRoot.transform.localScale, _initialLocalScale, t / ZoomTime);
		}
		else
		{
			_zoomRoot.transform.localPosition = _initialLocalPosition;
			_zoomRoot.transform.localScale = _initialLocalScale;
			// Disabling stops LateUpdate until the next SetSelected; ZoomIn keeps running and
			// holds its final pose.
			enabled = false;
		}
	}
}
