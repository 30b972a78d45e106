/// <summary>
/// The three ship resources that can run out: fuel, oxygen and hull.
/// </summary>
public enum SpaceShipResourceType
{
    Fuel,
    Oxygen,
    Hull
}
