/*
 * Animates one list item's zoom root between its rest pose and a selected pose. SetSelected
 * records the start pose and target, resets the timer and enables the component. LateUpdate then
 * advances t and either zooms in over 0.1 s to the target at double scale, or eases back to the
 * rest pose saved in Awake and disables itself. A call with an unchanged selection is ignored.
 */
using UnityEngine;

public class TubeListElement : MonoBehaviour 
{
	private const float ZoomTime = 0.1f;

	public Transform _zoomRoot;
	public Transform _toobModel;
	private MaterialPropertyBlock _toobMaterialPropertyBlock;

	private bool _isSelected;

	private Vector3 _initialLocalScale;
	private Vector3 _initialLocalPosition;

	/// <summary>
	/// Seconds since the last selection change, compared with ZoomTime in both directions.
	/// </summary>
	private float t = 0f;
	
	private Vector3 _startPos;
	private Vector3 _destinationPos;

	private Quaternion _startRot;
	private Quaternion _destinationRot;
	
	private float _zoomSpeed = 0.5f;
	private Quaternion _initialLocalRotation;

	void Awake()
	{
		_initialLocalPosition = _zoomRoot.transform.localPosition;
		_initialLocalScale = _zoomRoot.transform.localScale;
		_initialLocalRotation = _zoomRoot.transform.localRotation;
	}

	public void SetSelected(bool selected, Transform destination = null)
	{
		if (selected == _isSelected)
		{
			return;
		}
		
		this.enabled = true;

		_isSelected = selected;

		t = 0;
		if (!_isSelected)
		{
			return;
		}
		
		_startPos = _zoomRoot.transform.position;
		_startRot = _zoomRoot.transform.rotation;

		if (destination != null)
		{
			_destinationPos = destination.position;
			_destinationRot = destination.rotation;
		}
		else
		{
			// Without a destination, the item moves to x 0, z 8 and keeps its height.
			_destinationPos = _zoomRoot.transform.position;
			_destinationPos.x = 0f;
			_destinationPos.z = 8f;
		}
	}

	void LateUpdate()
	{
		t += Time.deltaTime;

		if (_isSelected)
		{
			ZoomIn();
		}
		else
		{
			ZoomOut();
		}
	}

	private void ZoomIn()
	{
		if (t < ZoomTime)
		{
			// t / ZoomTime runs from 0 to 1, so at t = 0.05 the root is halfway.
			_zoomRoot.transform.position = Vector3.Lerp(_startPos, _destinationPos, t / ZoomTime);
			_zoomRoot.transform.rotation = Quaternion.Lerp(_startRot, _destinationRot, t / ZoomTime);
			_zoomRoot.transform.localScale = Vector3.Lerp(_initialLocalScale, _initialLocalScale * 2f, t / ZoomTime);
		}
		else
		{
			_zoomRoot.transform.position = _destinationPos;
			_zoomRoot.transform.rotation = _destinationRot;
			_zoomRoot.transform.localScale = _initialLocalScale * 2f;
		}
	}

	private void ZoomOut()
	{
		if (t < ZoomTime)
		{
			// Lerps from the current pose each frame rather than a fixed start, so the motion is
			// not linear. The else branch then snaps it exactly to rest.
			_zoomRoot.transform.localPosition = Vector3.Lerp(_zoomRoot.transform.localPosition, _initialLocalPosition, t / ZoomTime);
			_zoomRoot.transform.localRotation = Quaternion.Lerp(_zoomRoot.transform.localRotation, _initialLocalRotation, t / ZoomTime);
			_zoomRoot.transform.localScale = Vector3.Lerp(_zoomRoot.transform.localScale, _initialLocalScale, t / ZoomTime);
		}
		else
		{
			_zoomRoot.transform.localPosition = _initialLocalPosition;
			_zoomRoot.transform.localRotation = _initialLocalRotation;
			_zoomRoot.transform.localScale = _initialLocalScale;
			// Stops LateUpdate once at rest, and SetSelected re-enables it.
			this.enabled = false;
		}
	}

	public void SetTubeMaterial(Material mat)
	{
		_toobModel.GetComponentInChildren<Renderer>().material = mat;
	}

	public Material GetTubeMaterial()
	{
		// Reading Renderer.material gives this renderer its own material instance.
		return _toobModel.GetComponentInChildren<Renderer>().material;
	}
}
