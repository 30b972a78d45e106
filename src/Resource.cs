/*
 * Inspector-set data for one resource type, looked up by type in Data.Instance.Resources; Icon
 * labels resource items and IconBuild marks geo scan entries.
 */
using Assets.Code.Model;
using UnityEngine;

public class Resource : MonoBehaviour {
    #region >> Attributes initialised in inspector

    // Initialised in inspector
    public ResourceType Type;
    public string abbreviation;
    public byte Rarity = 100;
    public bool IsRare;
    public byte Gas;
    public byte Rocky;
    public byte Garden;
    public byte Star;
    public Sprite Icon;
    public Sprite IconBuild;
    public Sprite IconMaintenance;

    #endregion

}
