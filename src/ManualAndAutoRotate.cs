using UnityEngine;

/// <summary>
/// Turns the object by Speed degrees per second around each axis.
/// </summary>
public class ManualAndAutoRotate : MonoBehaviour
{
    public Vector3 Speed;

    private void Update()
    {
        transform.Rotate(Speed * Time.deltaTime);
    }
}
