using System;

/// <summary>
/// Bonus given to Competence while a working Technology sits in an adjacent slot.
/// </summary>
[Serializable]
public class Synergy
{
    public TechnologyType Technology;
    public TechnologyCompetenceType Competence;
    public float Bonus = 1;
}
