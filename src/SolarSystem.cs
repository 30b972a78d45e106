using System;
using Assets.Code.Model;
using UnityEngine;

/// <summary>
/// One star type. Probability is cumulative in list order: a roll from 0 to 100 takes the first
/// entry whose Probability is at least the roll, so the last rolled entry must be at 100.
/// </summary>
[Serializable]
public class SolarSystem
{
    public SolarSystemType Type;
    public float Probability;
    public float StarSizeMin;
    public float StarSizeMax;

    public Color MainColor;
    public Color ColorStartShip = Color.white;
    public Texture Ramp;
    public ResourceReferenceSprite Orbit;

    public float Saturation = 1;
    public AnimationCurve Red;
    public AnimationCurve Green;
    public AnimationCurve Blue;

    public Playlist Playlist;
    [HideInInspector]
    public int CurrentMusicIndex;
}
