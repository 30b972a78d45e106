using System;
using Assets.Code.Model;

/// <summary>
/// A quantity of one resource in a technology's build, repair or scavenge list.
/// </summary>
[Serializable]
public class ResourceComposition
{
    public ResourceType ResourceType;
    public int Quantity;
}
