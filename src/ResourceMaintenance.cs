/*
 * Sets how many gauge units each ton of a resource adds to a given gauge during maintenance.
 */
using System;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;

[Serializable]
public class ResourceMaintenance {

    public SpaceShipResourceType Maintenance;
    public Assets.Code.Model.ResourceType Resource;
    public bool Hide;
    public int Unit = 2;

}
