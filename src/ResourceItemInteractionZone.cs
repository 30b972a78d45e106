/*
 * Counts how many interaction zones a colliding object is inside, in a counter shared on
 * SpaceShipView. Outside the tutorial, it refreshes a resource item's drop icon after each enter
 * or exit. At zero the item is outside every zone and shows the drop icon; at any other count the
 * icon is hidden.
 */
using UnityEngine;

public class ResourceItemInteractionZone : MonoBehaviour {

    public void OnTriggerExit2D(Collider2D other)
    {
        if (GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            return;
        }
        View.Instance.SpaceShipView.CountInteractionZone--;
        if (View.Instance.SpaceShipView.CountInteractionZone < 0) { View.Instance.SpaceShipView.CountInteractionZone = 0; }
        ResourceItem resourceItem = other.transform.GetComponent<ResourceItem>();
        ComputeDropIconVisibility(resourceItem);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            return;
        }
        View.Instance.SpaceShipView.CountInteractionZone++;
        ResourceItem resourceItem = other.transform.GetComponent<ResourceItem>();
        ComputeDropIconVisibility(resourceItem);
    }

    private void ComputeDropIconVisibility(ResourceItem resourceItem)
    {
        if (resourceItem != null)
        {
            // Example: an item inside two overlapping zones gives 2; leaving one hides the icon at
            // 1, and leaving the other shows it at 0.
            if (View.Instance.SpaceShipView.CountInteractionZone == 0)
            {
                resourceItem.ShowDropIcon();
            }
            else
            {
                resourceItem.HideDropIcon();
            }
        }
    }
}
