/// <summary>
/// AdventureReader reads the default value by id, so Adventure must stay first.
/// </summary>
public enum AdventureType
{
    Adventure,
    Log,
    TripReport
}
