/*
 * Represents one slot of a ship layout and decides which popup a click on it opens. The owning
 * ship comes from Init or, failing that, is found two transforms up when Start runs. A click is
 * ignored on prefab slots, on ships other than the player's unless the ship's name contains
 * "Clone", after game over, and while resource moves are locked. Otherwise the slot becomes
 * GameplayManager's current slot, and its child picks the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EmptySlot : MonoBehaviour
{
    public int IndexX;
    public int IndexY;
    public int Index;

    public SpaceShip SpaceShip;
    public SlotItem Item;
    public ResourceItem PreviousItem;

    public Button Button;
    public bool IsBroken;

    private RectTransform _rectTransform;
    public bool IsPrefab = true;

    public static bool _justClicked = false;

    public RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                // Another object can read this before Unity has run Start, as the position
                // comparers do, so Start is called early to fill the cache.
                Start();
            }

            return _rectTransform;
        }
    }

    private void Start()
    {
        if (SpaceShip == null)
        {
            SpaceShip = transform.parent.parent.GetComponent<SpaceShip>();
        }
        _rectTransform = GetComponent<RectTransform>();
    }

    public void Init(SpaceShip spaceship)
    {
        // Only slots passed through Init can open popups, because ShowPopupTechnology returns at
        // once while IsPrefab is still true.
        IsPrefab = false;
        SpaceShip = spaceship;
    }

    public void ShowPopupTechnology(BaseEventData pointerData)
    {
        if (SpaceShip == null || IsPrefab || (SpaceShip != GameplayManager.Instance.Player.SpaceShip && !SpaceShip.name.Contains("Clone")))
        {
            return;
        }
        if (GameplayManager.Instance.Player.GameOver != GameOverType.None)
        {
            return;
        }
        if (!View.Instance.SpaceShipView.CanMoveResourceItem)
        {
            return;
        }

        GameplayManager.Instance.CurrentEmptySlot = this;
        var technology = GameplayManager.Instance.CurrentEmptySlot.GetComponentInChildren<TechnologyItem>();
        var resourceItem = GameplayManager.Instance.CurrentEmptySlot.GetComponentInChildren<ResourceItem>();
        var broken = GameplayManager.Instance.CurrentEmptySlot.GetComponentInChildren<BrokenSlotItem>();

        // The checks run in this order, so a technology wins over a broken marker, and a slot
        // holding only a resource item opens nothing.
        if (technology != null)
        {
            PointerEventData pointer = pointerData as PointerEventData;
            // A right click outside the tutorial opens the context menu at the cursor; any other
            // click opens the options popup.
            if (pointer != null && pointer.button == PointerEventData.InputButton.Right && !GameplayManager.Instance.Player.IsPlayingTutorial)
            {
                Vector3 mousePos = Input.mousePosition;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
                worldPos.z = 0;

                View.Instance.ContextuelTechnologyMenu.transform.position = worldPos;
                View.Instance.ContextuelTechnologyMenu.ShowContextualMenuTechnology(technology);
            }
            else
            {
                View.Instance.PopupTechnologyOptions.Show(technology);
            }
        }
        else if (broken != null)
        {
            SpaceShipView.Instance.ui.PopupRepairSlot.Show();
        }
        else if (resourceItem == null)
        {
            View.Instance.PopupTechnology.ShowPopupBuildOptions(this);
        }

    }
}
