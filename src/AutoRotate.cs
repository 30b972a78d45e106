/*
 * Spins the object about Z at Speed degrees per second of game time. It keeps its starting X and Y
 * angles and replaces its starting Z angle.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    private Transform _transform;

    public float Speed = 1f;

    private Vector3 _initialRotation = Vector3.zero;

    void Start()
    {
        _transform = GetComponent<Transform>();
        _initialRotation = _transform.rotation.eulerAngles;
    }

    void Update()
    {
        _transform.rotation = Quaternion.Euler(_initialRotation.x, _initialRotation.y, Time.time * Speed);
    }
}
