/*
 * Serializable data for rendering a planet type: its materials, front and back light colours, and
 * surface variants that each pair a background with a starship tint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RenderingPlanet3D
{
    public PlanetType Type;
    public Material InSolarSystem;
    public Material Atmosphere;
    public Color FrontLight;
    public Color BackLight;
    public List<SurfacePlanet> Surfaces;
}

[Serializable]
public class SurfacePlanet
{
    public ResourceReferencePrefab BackgroundPrefab;
    public Transform Background;
    public Color ColorStarShip = Color.white;
}
