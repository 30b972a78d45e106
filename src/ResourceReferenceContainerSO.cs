using UnityEngine;

/// <summary>
/// Base of the assets whose references are resource paths, loaded on demand.
/// </summary>
public class ResourceReferenceContainerSO : ScriptableObject
{
}
