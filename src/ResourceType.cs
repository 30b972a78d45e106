/*
 * Lists the resource kinds, from Iron to Human, plus undef last.
 */
namespace Assets.Code.Model
{
    public enum ResourceType
    {
        Iron,
        Hydrogen,
        Hafnium,
        Thorium,
        Tungsten,
        Platinum,
        Silicon,
        Copper,
        Carbon,
        Gold,
        Helium,
        Cobalt,
        Omega,
        Human,
        undef
    }
}
