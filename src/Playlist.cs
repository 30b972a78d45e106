/*
 * A serializable array of music clips, settable in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Playlist
{
    public AudioClip[] Musics;
}
