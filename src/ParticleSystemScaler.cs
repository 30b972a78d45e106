using UnityEngine;

/// <summary>
/// Scales the start size of the particle system on the same object with the object's scale.
/// </summary>
public class ParticleSystemScaler : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private float _startSize;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _startSize = _particleSystem.startSize;
    }

    public void UpdateParticleSize()
    {
        _particleSystem.startSize = _startSize * transform.lossyScale.x;
    }
}
