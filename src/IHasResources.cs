/*
 * Contract for objects holding a list of resource quantities, with a HasResources check.
 */
using System.Collections.Generic;

namespace Assets.Code.Model.SolarSystem
{
    public interface IHasResources
    {
        List<ResourceQuantity> ListResourceQuantity { get; set; }

        bool HasResources();
    }
}
