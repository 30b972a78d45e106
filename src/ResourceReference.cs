/*
 * Keeps only a Resources path and loads the asset the first time Reference is read, caching it in
 * a field that is not serialized, so saved or copied data holds only the path. The subclasses fix
 * T to one asset type so each can be a serialized field.
 */
using System;
using UnityEngine;

/// <summary>
/// A path under Resources, loaded the first time Reference is read.
/// </summary>
[Serializable]
public class ResourceReference<T> where T : UnityEngine.Object
{
    public string Path;

    [NonSerialized]
    private T _reference;

    public T Reference
    {
        get
        {
            // An empty path gives null without a load. The cache is checked with Unity's == null,
            // so a load that found nothing is tried again on the next read.
            if (_reference == null && !string.IsNullOrEmpty(Path))
            {
                _reference = Resources.Load<T>(Path);
            }
            return _reference;
        }
    }
}

[Serializable]
public class ResourceReferenceAudioClip : ResourceReference<AudioClip> { }

[Serializable]
public class ResourceReferencePrefab : ResourceReference<Transform> { }

[Serializable]
public class ResourceReferenceSprite : ResourceReference<Sprite> { }

[Serializable]
public class ResourceReferenceViewConfiguration : ResourceReference<ViewConfiguration> { }
