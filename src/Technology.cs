using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One technology of Data.Technologies. A zero factor (Res, Trv, Tcc, ranges, Drill) means the
/// technology does not change that stat.
/// </summary>
[Serializable]
public class Technology
{
    public TechnologyType Type;
    public string abbreviation;
    public TechnologyType IsUpgradeOf = TechnologyType.None;
    public Sprite Icon;

    public List<ResourceComposition> ToBuild = new List<ResourceComposition>();
    public List<ResourceComposition> ToRepair = new List<ResourceComposition>();
    public List<ResourceComposition> ToScavenge = new List<ResourceComposition>();

    [Tooltip("res")]
    public float Res;
    [Tooltip("trv")]
    public float Trv;
    [Tooltip("tcc")]
    public float Tcc;
    public float TelescopeRange;
    public float SpaceFolderRange;
    public float Drill;

    public List<Synergy> Synergies = new List<Synergy>();
}
