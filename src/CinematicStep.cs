/// <summary>
/// Names two cinematic steps, showing the left side or the right.
/// </summary>
public enum CinematicStep
{
    ShowLeft,
    ShowRight
}
