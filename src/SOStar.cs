using UnityEngine;

/// <summary>
/// The central star of SolarSystemView, tinted there from its SolarSystem data.
/// </summary>
public class SOStar : SpatialObject
{
    [System.Serializable]
    public class UIStar
    {
        public Renderer Renderer;
        public SpriteRenderer Halo;
        public Light Light;
        /// <summary>
        /// How far the light goes from white toward the star's main colour.
        /// </summary>
        public float PercentStarLighting = 0.5f;
        public ParticleSystem Particles;
    }

    public UIStar uiStar;
}
