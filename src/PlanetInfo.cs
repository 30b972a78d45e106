using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Model.SolarSystem
{
    /// <summary>
    /// A gas, terrestrial or garden planet. -1 marks AlienId, RingId and IsAlienApproving as unset,
    /// and a planet can encounter life until a landing decides otherwise.
    /// </summary>
    public class PlanetInfo : SpatialObjectInfo, IHasResources
    {
        public Vector2 InitialRotation;
        public int IndexRendering;
        public int IndexBackground;
        public float Size = 1;
        public int RingId = -1;
        public Resource MainResource;
        public bool IsOccupiedByEnemy;
        public bool HasArtifact;
        public bool CanEncounterLife = true;
        public AlienDiplomacyType DiplomacyType = AlienDiplomacyType.Undefined;
        public int AlienId = -1;
        public int IsAlienApproving = -1;
        public ResourceType ResourceTypeWantedByAlien = ResourceType.undef;

        public List<ResourceQuantity> ListResourceQuantity { get; set; }

        public PlanetInfo(SpatialObjectType type)
        {
            Type = type;
            ListResourceQuantity = new List<ResourceQuantity>();
        }

        public bool HasResources()
        {
            return ListResourceQuantity.Exists(r => r.Tons > 0);
        }

        /// <summary>
        /// Ring n is drawn with RingsTextures[n - 1]; -1 means no ring.
        /// </summary>
        public int GetRingId()
        {
            return RingId;
        }
    }
}
