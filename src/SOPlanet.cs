using Assets.Code.Model.SolarSystem;
using UnityEngine;

/// <summary>
/// The planet prefab of SolarSystemView, shared by gas, terrestrial and garden planets.
/// </summary>
public class SOPlanet : SpatialObject
{
    [System.Serializable]
    public class UIPlanet
    {
        public Renderer Surface;
        public Renderer Rings;
    }

    public UIPlanet uiPlanet;

    public static PlanetType GetPlanetType(SpatialObjectType type)
    {
        return type == SpatialObjectType.GasPlanet ? PlanetType.Gas : type == SpatialObjectType.GardenPlanet ? PlanetType.Garden : PlanetType.Rocky;
    }

    /// <summary>
    /// Called on a fresh instance of the prefab, so the size multiplies the prefab's scale.
    /// </summary>
    public void SetRendering(PlanetInfo planetInfo)
    {
        RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(GetPlanetType(planetInfo.Type), planetInfo.IndexRendering);
        uiPlanet.Surface.material = rendering.InSolarSystem;
        uiPlanet.Surface.transform.localRotation = Quaternion.Euler(planetInfo.InitialRotation.x, planetInfo.InitialRotation.y, 0f);
        ui.Render3D.localScale *= planetInfo.Size;

        // Ring n is drawn with RingsTextures[n - 1], as in OrbitalViewGas.
        uiPlanet.Rings.gameObject.SetActive(planetInfo.RingId > 0);
        if (planetInfo.RingId > 0)
        {
            uiPlanet.Rings.material.SetTexture("_MainTex", RenderingReference.Instance.RenderingData.RingsTextures[planetInfo.RingId - 1]);
        }
    }
}
