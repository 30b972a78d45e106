namespace Assets.Code.Model.SolarSystem
{
    /// <summary>
    /// Tons left to drill or probe; InitialTons is what the object gets back when the player leaves
    /// its star.
    /// </summary>
    public class ResourceQuantity
    {
        public ResourceType ResourceType;
        public int Tons;
        public int InitialTons;
    }
}
