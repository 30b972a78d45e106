using System;

/// <summary>
/// Id is 1-based: the artifact text file holds the text of artifact Id at index Id - 1.
/// </summary>
[Serializable]
public class Artifact
{
    public int Id;
    public ResourceReferenceSprite Image;
}
