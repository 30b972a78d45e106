using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;

/// <summary>
/// The game's tables, set in the inspector. Resources, Achievements and Nebulas are rows on child
/// objects; the others are plain entries.
/// </summary>
public class Data : MonoBehaviour
{
    public static Data Instance;

    public List<Resource> Resources;
    public List<Technology> Technologies;
    public List<Datas.SpaceShipData> SpaceShips;
    public List<SolarSystem> SolarSystems;
    public List<Word> Words;
    public List<AlienRace> AlienRaces;
    public List<Artifact> Artifacts;
    public List<Achievement> Achievements;
    public List<NebularLayer> Nebulas;

    public void OnEnable()
    {
        Instance = this;
    }
}
