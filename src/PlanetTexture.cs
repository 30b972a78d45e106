using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The renderings of the planets, a few per planet type; a planet keeps the index of its own.
/// </summary>
public class PlanetTexture : MonoBehaviour
{
    public static PlanetTexture Instance;

    public List<RenderingPlanet3D> Renderings = new List<RenderingPlanet3D>();

    private void OnEnable()
    {
        Instance = this;
    }

    public RenderingPlanet3D GetRendering(PlanetType type, int index)
    {
        return Renderings.FindAll(r => r.Type == type)[index];
    }

    public int GetRandomIndex(PlanetType type)
    {
        return Dice.Range(0, Renderings.FindAll(r => r.Type == type).Count);
    }
}
