using System;

/// <summary>
/// A [Human] token of the game's texts; Alien is the word shown until the player learns it.
/// </summary>
[Serializable]
public class Word
{
    public string Human;
    public string Alien;
}
