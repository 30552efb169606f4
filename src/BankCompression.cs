/*
 * Pushes the parent Rigidbody2D away from river-bank colliders while this trigger overlaps one.
 * Each stay callback casts a circle sized from the parent collider to the left and right to find
 * the bank's surface normal, then adds force along it.
 */
using UnityEngine;

public class BankCompression : MonoBehaviour
{
	public LayerMask riverLayer;

	private Rigidbody2D _parentRigidbody;
	private Collider2D _collider;
	private Collider2D _parentCollider;

	public float force = 1f;

	// Use this for initialization
	void Start ()
	{
		_parentRigidbody = GetComponentInParent<Rigidbody2D> ();
		_parentCollider = _parentRigidbody.GetComponent<Collider2D>();

		_collider = GetComponent<Collider2D> ();

		//configure standard layers
		if (riverLayer.value == 0)
		{
			// An empty mask falls back to the single "RiverBank" layer.
			riverLayer = 1 << LayerMask.NameToLayer("RiverBank");
		}
	}

	private void CheckForBank(Vector2 direction)
	{
		//configure radii for sphere cast
		float sourceRadius = _parentCollider.bounds.extents.x;
		float targetRadius = _collider.bounds.extents.x;

		//find left/right most bank
		RaycastHit2D outerHit = Physics2D.CircleCast (transform.position, sourceRadius, direction, targetRadius, riverLayer.value);

		//find collision distance
		RaycastHit2D innerHit = Physics2D.CircleCast (transform.position, sourceRadius, -outerHit.normal, targetRadius, riverLayer.value);

		Debug.DrawRay (outerHit.point, outerHit.normal, Color.red);
		Debug.DrawRay (innerHit.point, innerHit.normal, Color.cyan);

		float distance = innerHit.distance;

		Vector2 normal = innerHit.normal;

		// If the normal points from this object toward the hit point, it is flipped so the force
		// pushes back toward this object.
		if(Vector2.Dot(normal, innerHit.point - (Vector2)transform.position) > 0)
		{
			normal = -normal;
		}

		_parentRigidbody.AddForce(normal * force);

	}

	void OnTriggerStay2D(Collider2D collider)
	{
		// The test matches only when riverLayer holds exactly this collider's single layer bit.
		if(1 << collider.gameObject.layer == riverLayer.value)
		{
			CheckForBank(Vector2.left);
			CheckForBank(Vector2.right);
		}
	}
}
