/*
 * Each frame, after updates, restores the world rotation that was captured in Awake.
 */
using UnityEngine;

public class FixedRotation : MonoBehaviour
{
    private Quaternion _initialRotation;

    private void Awake()
    {
        _initialRotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = _initialRotation;
    }
}
