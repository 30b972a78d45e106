public enum SpatialObjectType
{
    Star,
    GasPlanet,
    TerrestrialPlanet,
    GardenPlanet,
    Asteroid,
    SpaceStation,
    SpaceStationLegacy,
    AbandonedSpaceShip,
    JAStation
}
