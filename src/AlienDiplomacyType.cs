/// <summary>
/// GardenView casts 1 to 3 to this type and indexes its phrases with the value minus one, so the
/// order from GiveOmega on is fixed.
/// </summary>
public enum AlienDiplomacyType
{
    Undefined,
    GiveOmega,
    GiveTech,
    Afraid,
    Neutral
}
