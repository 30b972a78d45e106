/// <summary>
/// The JA station of the green objective: a fixed object of SolarSystemView, shown in place of a
/// placeholder's instance.
/// </summary>
public class SOJAStation : SpatialObject
{
}
