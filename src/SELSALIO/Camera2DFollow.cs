/*
 * Follows a target with SmoothDamp in FixedUpdate without following it downward, except by
 * snapping, and can detach to drift on its remaining velocity. The invisible wall is switched on
 * when the component is enabled and off when detaching.
 */
using System.Collections;
using UnityEngine;

namespace SELSALIO
{
	public class Camera2DFollow : MonoBehaviour
	{
		public Transform target;
		public float damping = .1f;
		public GameObject _invisibleWall;

		private Vector3 m_LastTargetPosition;
		private Vector3 m_CurrentVelocity;

		private Rigidbody2D targetRigidbody;

		void Start()
		{
			m_LastTargetPosition = target.position;
			// Unparenting lets the camera move independently of its original parent.
			transform.parent = null;

			targetRigidbody = target.GetComponent<Rigidbody2D>();
		}

		void OnEnable()
		{
			_invisibleWall.SetActive(true);
		}

		void FixedUpdate()
		{
			// snap to the target if the camera is more than 10m away from it (probably killed):
			if(Mathf.Abs((target.position - transform.position).y) > 10f)
			{
				// A vertical gap over 10 units skips smoothing and jumps to the target, even
				// downward.
				transform.position = target.position;
				m_LastTargetPosition = target.position;
				return;
			}

			Vector3 targetPosition = target.position;
			// Clamping y means a target at y 3 with the camera at y 5 leaves the camera at 5.
			targetPosition.y = Mathf.Max(targetPosition.y, transform.position.y);

			Vector3 newPos = Vector3.SmoothDamp(transform.position, targetPosition, ref m_CurrentVelocity, damping);
			transform.position = newPos;

			m_LastTargetPosition = target.position;
		}

		public void DetachFromTarget()
		{
			StartCoroutine(DoDetachFromTarget());
		}

		IEnumerator DoDetachFromTarget()
		{
			// This stops FixedUpdate, but the coroutine keeps running on the disabled component.
			enabled = false;
			_invisibleWall.SetActive(false);
			m_CurrentVelocity.x = 0;
			while(m_CurrentVelocity.sqrMagnitude > .01f)
			{
				transform.Translate(m_CurrentVelocity * Time.deltaTime, Space.World);
				// Each frame the velocity keeps 99 percent of itself, until its squared magnitude
				// falls to 0.01.
				m_CurrentVelocity = Vector3.Lerp(m_CurrentVelocity, Vector3.zero, .01f);
				yield return null;
			}
		}

		public void DriftUpFromTarget()
		{
			DetachFromTarget();
		}
	}
}
