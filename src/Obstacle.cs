/*
 * Flags a hit by an object tagged Player, whether from a solid collision or a trigger, and calls
 * onCollidedEvent from Update each frame while enabled. Subclasses stop the repeats by disabling
 * themselves.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Obstacle : MonoBehaviour
{
    public Action onCollidedEvent;

    protected Vector3 _impactPosition;

    private bool _collided;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collision.collider.gameObject.CompareTag("Player")) return;

        _collided = true;
        // Trigger hits never reach this, so they leave _impactPosition at its previous value.
        if (collision.contacts.Length > 0)
        {
            _impactPosition = collision.contacts[0].point;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.gameObject.CompareTag("Player")) return;

        _collided = true;
    }

    void Update()
    {
        if (_collided)
        {
            onCollidedEvent();
        }
    }

}
