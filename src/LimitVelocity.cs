/*
 * Caps a Rigidbody2D's speed at maxSpeed each physics step while keeping its direction.
 */
using UnityEngine;

public class LimitVelocity : MonoBehaviour
{

    private Rigidbody2D attachedRigidbody;
    public float maxSpeed = 1.0f;

    // Use this for initialization
    void Start()
    {
        attachedRigidbody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // Comparing squared lengths avoids a square root: with maxSpeed 1, velocity (3,4) has
        // squared length 25 > 1 and becomes (0.6,0.8).
        if (attachedRigidbody.velocity.sqrMagnitude > maxSpeed * maxSpeed)
        attachedRigidbody.velocity =
            attachedRigidbody.velocity.normalized * maxSpeed;
    }
}
