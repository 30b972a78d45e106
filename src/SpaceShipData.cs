/*
 * Component pairing a spaceship type with its full-size and mini prefabs.
 */
using UnityEngine;

public class SpaceShipData : MonoBehaviour
{
    public SpaceShipType Type;
    public Transform PrefabSpaceShip;
    public Transform PrefabMiniSpaceShip;
}
