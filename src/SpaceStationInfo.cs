/*
 * Spatial-object info for a space station; its constructor sets the type, and TypeJauge holds one
 * ship resource.
 */
namespace Assets.Code.Model.SolarSystem
{
    public class SpaceStationInfo : SpatialObjectInfo
    {
        public SpaceShipResourceType TypeJauge;

        public SpaceStationInfo()
        {
            Type = SpatialObjectType.SpaceStation;
        }
    }
}
