/*
 * Hands out reusable collectable objects from a list and creates ten more whenever the list is
 * empty. Spawn takes the front entry. Despawn reparents an instance under the pool and appends it.
 * Both notify every Collectable inside the instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectableObjectPool : MonoBehaviour
{
    private const int InitialPoolSize = 10;
    public GameObject _templatePrefab;
    private List<GameObject> _pool = new List<GameObject>();

    public GameObject Spawn()
    {
        if (_pool.Count == 0)
            FillPool();

        GameObject result = _pool.First();

        foreach (var spawnable in result.GetComponentsInChildren<Collectable>(true))
            spawnable.OnSpawn();

        _pool.RemoveAt(0);

        return result;
    }

    public void Despawn(GameObject instance)
    {
        instance.transform.SetParent(transform, false);
        _pool.Add(instance);

        foreach (var spawnable in instance.GetComponentsInChildren<Collectable>(true))
            spawnable.OnDespawn();
    }

    private void FillPool()
    {
        for (int i = 0; i < InitialPoolSize; ++i)
        {
            GameObject result = Instantiate(_templatePrefab);
            Despawn(result);

            // Only the first Collectable found gets the back-reference, and it is set after
            // Despawn has already called OnDespawn.
            result.GetComponentInChildren<Collectable>()._pool = this;
        }
    }
}
