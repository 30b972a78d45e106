/// <summary>
/// Cheats for testing a game: full gauges, and 20 tons of each resource while the cargo has room.
/// </summary>
public class PopupDebug : Popup
{
    public void FillGauges()
    {
        GameplayManager.Instance.ChangeFuel(100, true);
        GameplayManager.Instance.ChangeOxygen(100, true);
        GameplayManager.Instance.ChangeHull(100, true);
    }

    public void AddResources()
    {
        foreach (Resource resource in Data.Instance.Resources)
        {
            GameplayManager.Instance.Player.SpaceShip.AddResource(resource.Type, 20);
        }
    }
}
