/// <summary>
/// Kinds of object in a solar system: star, planets, stations, an abandoned ship and JAStation.
/// </summary>
public enum SpatialObjectType
{
    Star,
    GasPlanet,
    TerrestrialPlanet,
    GardenPlanet,
    SpaceStation,
    SpaceStationLegacy,
    AbandonedSpaceShip,
    JAStation
}
