using System.Collections.Generic;

namespace Assets.Code.Model.SolarSystem
{
    /// <summary>
    /// A derelict ship; ListSlotItem holds plain SlotItem holders whose IndexSlot places them in the
    /// ship's slots.
    /// </summary>
    public class AbandonnedSpaceShipInfo : SpatialObjectInfo
    {
        public SpaceShipType SpaceShipType;
        public int Fuel;
        public int Oxygen;
        public int Hull;
        public bool IsUsed;
        public bool IsViewed;
        public bool IsUserGenerated;
        public List<SlotItem> ListSlotItem = new List<SlotItem>();

        public AbandonnedSpaceShipInfo()
        {
            Type = SpatialObjectType.AbandonedSpaceShip;
        }
    }
}
