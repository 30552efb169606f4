using UnityEngine;

namespace SELSALIO
{
	/// <summary>
	/// Zoom the camera based on the velocity of the player speed
	/// </summary>
	public class CameraVelocityZoom : MonoBehaviour
	{
		private Camera controlledCamera;				//Camera being controlled

		public float speedDamping;					//Amount of time it takes to accelerate and decelerate
		public float zoomDamping = .1f;

		public AnimationCurve zoomCurve;			//Curve to match speed to zoom value, more customized control
		public AnimationCurve fovCurve;

		private Vector3 lastPosition;				//Position in the last frame, used for velocity calculations
		private float currentSpeed;					//The current speed
		private float currentAcceleration;

		public float cameraZoomMin = 9;
		public float cameraZoomMax = 11;
		public float maxZoomAtSpeed = 10;

		void Start()
		{
			controlledCamera = this.GetComponent<Camera>();		//Grab the camera off this gameobject

			lastPosition = transform.position;					//Establish it's position for updating next frame
			currentSpeed = 0f;
		}

		//CALCULATE SMOOTHED SPEED FROM DISPLACEMENT
		void CalculateVelocity()
		{
			// Skips frames with zero deltaTime, such as while paused, so velocity never divides by
			// zero.
			if (Time.deltaTime > 0)
			{
				Vector3 displacement = transform.position - lastPosition;
				Vector3 velocity = displacement / Time.deltaTime;
				currentSpeed = Mathf.SmoothDamp (currentSpeed, velocity.magnitude, ref currentAcceleration, speedDamping);
				lastPosition = transform.position;
			}
		}

		//ADJUST CAMERA ORTHOGRAPHIC SIZE BASED ON VELOCITY
		void AdjustCameraZoom()
		{
			//Check the velocity and adjust the zoom
			CalculateVelocity();

			// Curves take speed as a fraction of maxZoomAtSpeed: speed 5 with maxZoomAtSpeed 10
			// samples the curve at 0.5.
			float distance = zoomCurve.Evaluate(currentSpeed / maxZoomAtSpeed);
			float fov = fovCurve.Evaluate(currentSpeed / maxZoomAtSpeed);

			float originalOrthoSize = controlledCamera.orthographicSize;
			float originalFOVsize = controlledCamera.fieldOfView;

			// A zoomDamping of 1 or more snaps to the curve value; below 1 it moves a fixed
			// fraction each frame, so the easing depends on frame rate.
			controlledCamera.orthographicSize = zoomDamping < 1f ? Mathf.SmoothStep (originalOrthoSize, distance, zoomDamping) : distance;
		}

		// Update is called once per frame
		void Update()
		{
			AdjustCameraZoom();
		}

	}
}
