/// <summary>
/// The three planet kinds: rocky, gas and garden.
/// </summary>
public enum PlanetType
{
    Rocky,
    Gas,
    Garden
}
