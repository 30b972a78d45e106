/// <summary>
/// Ship kinds: Cube, Disque, Croissant, Arche and Ennemi.
/// </summary>
public enum SpaceShipType
{
    Cube,
    Disque,
    Croissant,
    Arche,
    Ennemi
}
