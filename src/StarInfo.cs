using System.Collections.Generic;

namespace Assets.Code.Model.SolarSystem
{
    /// <summary>
    /// The central body of a solar system; it can be probed for its resources.
    /// </summary>
    public class StarInfo : SpatialObjectInfo, IHasResources
    {
        public List<ResourceQuantity> ListResourceQuantity { get; set; }

        public StarInfo()
        {
            Type = SpatialObjectType.Star;
            ListResourceQuantity = new List<ResourceQuantity>();
        }

        public bool HasResources()
        {
            return ListResourceQuantity.Exists(r => r.Tons > 0);
        }
    }
}
