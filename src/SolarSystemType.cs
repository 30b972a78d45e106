/*
 * The kinds of star a solar system can have, from red dwarf to black hole.
 */
namespace Assets.Code.Model
{
    public enum SolarSystemType
    {
        RedDwarf,
        YellowDwarf,
        BlueGiant,
        NeutronStar,
        BlackHole
    }
}
