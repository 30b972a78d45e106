/// <summary>
/// Ways a game ends: running out of a resource, giving up, end of demo or one of four colored
/// endings, with None first.
/// </summary>
public enum GameOverType
{
    None,
    OutOfFuel,
    OutOfOxygen,
    OutOfHull,
    GiveUp,
    EndOfDemo,
    GreenEnding,
    BlueEnding,
    RedEnding,
    YellowEnding
}
