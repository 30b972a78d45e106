namespace Assets.Code.Model.SolarSystem
{
    /// <summary>
    /// One object of a star's solar system. Index is its place in Star.ListSpatialObjectInfos.
    /// </summary>
    public class SpatialObjectInfo
    {
        public int Index;
        public SpatialObjectType Type;
    }
}
