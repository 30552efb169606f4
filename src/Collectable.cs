/*
 * Pooled pickup: when an object tagged Player enters the trigger of an active, enabled instance, a
 * flag is set, and Update then calls _onCollectedEvent each frame while the component stays
 * enabled. OnSpawn clears that flag.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Collectable : MonoBehaviour
{
    public Action _onCollectedEvent;

    private bool _collected;
    internal CollectableObjectPool _pool;

    public virtual void OnSpawn()
    {
        _collected = false;
        gameObject.SetActive(true);
    }

    public virtual void OnDespawn()
    {
        gameObject.SetActive(false);
    }

    public void Despawn()
    {
        // Without a pool, this does nothing and the object stays in the scene.
        if (_pool)
        {
            _pool.Despawn(gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (gameObject.activeInHierarchy && enabled && collision.gameObject.CompareTag("Player"))
        {
            _collected = true;
        }
    }

    void Update()
    {
        if (_collected)
        {
            _onCollectedEvent();
        }
    }

}
