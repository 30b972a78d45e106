/*
 * A serializable pair of a race name and its portrait reference.
 */
using System;

[Serializable]
public class AlienRace
{
    public string RaceName;
    public ResourceReferenceSprite Portrait;
}
