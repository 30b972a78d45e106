/*
 * Exposes shared RenderingReferenceData through a static Instance set whenever the component is
 * enabled.
 */
using UnityEngine;

public class RenderingReference : MonoBehaviour
{
    public static RenderingReference Instance;

    public RenderingReferenceData RenderingData;

    public void OnEnable()
    {
        Instance = this;
    }
}
