/*
 * A draggable stack of tons of one resource, merged with other stacks up to 20. PointerDown picks
 * it up and Update makes it follow the cursor; PointerUp either opens a popup or picks a target
 * slot. MoveToParent and ChangeParent then fly it there in FixedUpdate, where landing merges it
 * with any stack already in the slot. Dropping it on a matching maintenance slot starts ticks that
 * turn one ton at a time into gauge units. SpaceShipView.CanMoveResourceItem is the shared move
 * lock that these steps clear and set.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.Utils;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResourceItem : SlotItem
{
    [System.Serializable]
    public class UI { public Image ResourceItemIcon; public Text Text; public Image DropIcon; };

    public UI ui;

    public int Tons = 0;
    public Resource Resource;

    public float Speed = 800;
    /// <summary>
    /// float.MinValue means the item is not flying; any positive value is the time the current
    /// flight began.
    /// </summary>
    private float _startTimeMoving = float.MinValue;

    /// <summary>
    /// float.MaxValue means no maintenance is running; any other value is when the next tick is
    /// due, at 0.1 second intervals.
    /// </summary>
    private float _nextMaintenance = float.MaxValue;
    private float _maintenanceDuration = 0.1f;

    /// <summary>
    /// The slot held before the last ChangeParent, where the item flies back once a gauge is full.
    /// </summary>
    private EmptySlot _previousParentSlot;
    private Vector2 _initialPosition;
    private MaintenanceSlot _maintenanceSlot;
    private bool _isDroping;
    private float _clickTime;
    /// <summary>
    /// Set once a gauge fills, so that landing back home advances the tutorial.
    /// </summary>
    private bool _maintenanceIntutorial;
    private bool _isPrefab = true;

    /// <summary>
    /// Fallback slot for the overflow of a merge when the ship offers no slot for this resource; it
    /// is cleared after one use.
    /// </summary>
    public EmptySlot EmptySlotTool;

    private void Update()
    {
        // Only the picked-up item follows the cursor, and only while moves are not locked.
        if (GameplayManager.Instance.SelectedResourceItem == this && View.Instance.SpaceShipView.CanMoveResourceItem)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            worldPos.z = 0;
            transform.position = worldPos;
        }
    }

    private void FixedUpdate()
    {
        if (_startTimeMoving > 0)
        {
            // The target is reread at each step, so a ChangeParent during the flight redirects it.
            // Example: 400 units at speed 800 take 0.5 seconds, so after 0.25 seconds t is 0.5
            // before easing.
            float distance = Vector2.Distance(_initialPosition, ParentSlot.transform.position);
            float currentTime = Time.time - _startTimeMoving;
            float t = currentTime / (distance / Speed);
            // With zero distance, the division gives infinity once time has passed, and the clamp
            // turns that into 1, which ends the flight.
            t = Mathf.Clamp(t, 0f, 1f);
            float eased = MathOutThere.EaseOutExpo(t);
            transform.position = Vector2.Lerp(_initialPosition, ParentSlot.transform.position, eased);
            if (t == 1)
            {
                _isDroping = false;
                // The flight ends first, as HideDropIcon leaves a flying item's icon as it is.
                _startTimeMoving = float.MinValue;
                HideDropIcon();

                // PreviousItem is what sat in this slot when ChangeParent chose it. Example: 15
                // tons there plus 12 arriving leave 20 there and 7 here, which then seek another
                // slot or EmptySlotTool; passing false keeps the full stack as this slot's item.
                if (ParentSlot.PreviousItem != null && ParentSlot.PreviousItem.Tons + Tons > 20)
                {
                    NewQuantity(Tons - 20 + ParentSlot.PreviousItem.Tons);
                    ParentSlot.PreviousItem.NewQuantity(20);
                    ParentSlot.Item = ParentSlot.PreviousItem;
                    ParentSlot.PreviousItem = null;
                    EmptySlot slot = GameplayManager.Instance.Player.SpaceShip.GetResourceItemForNewResource(Resource.Type);
                    if (slot != null)
                    {
                        ChangeParent(slot, false);
                        MoveToParent();
                    }
                    else if (EmptySlotTool != null)
                    {
                        ChangeParent(EmptySlotTool, false);
                        MoveToParent();
                        EmptySlotTool = null;
                    }
                }
                else if (ParentSlot.PreviousItem != null)
                {
                    ParentSlot.PreviousItem.NewQuantity(ParentSlot.PreviousItem.Tons + Tons);
                    // Destroy clears ParentSlot.Item, so the merged stack is set after it.
                    Destroy();
                    ParentSlot.Item = ParentSlot.PreviousItem;
                    ParentSlot.PreviousItem = null;
                }

                // Moves are unlocked here only when nothing is selected and no maintenance tick is
                // pending.
                if (GameplayManager.Instance.SelectedResourceItem == null && _nextMaintenance == float.MaxValue)
                {
                    View.Instance.SpaceShipView.CanMoveResourceItem = true;
                }

                transform.SetParent(ParentSlot.transform);
                transform.localScale = Vector3.one;
                if (_nextMaintenance == float.MaxValue && _maintenanceIntutorial && TutorialView.Instance != null)
                {
                    TutorialView.Instance.NextStep(10);
                }
            }
        }
        else if (_nextMaintenance < Time.time)
        {
            ApplyMaintenance();
        }
    }

    public void ApplyMaintenance()
    {
        int gaugeValue = 0;
        if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Fuel)
        {
            gaugeValue = GameplayManager.Instance.Player.Fuel;
        }
        else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Oxygen)
        {
            gaugeValue = GameplayManager.Instance.Player.Oxygen;
        }
        else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Hull)
        {
            gaugeValue = GameplayManager.Instance.Player.Hull;
        }
        // Only a reading of exactly 100 counts as full. It ends maintenance and flies the item
        // back to the slot it came from, clearing the maintenance slot's reference.
        if (gaugeValue == 100)
        {
            _maintenanceIntutorial = true;
            _nextMaintenance = float.MaxValue;
            _maintenanceSlot.ShowFull();
            ChangeParent(_previousParentSlot, true);
            MoveToParent();
            SoundReference.Instance.StopSound();
        }
        else
        {
            _nextMaintenance = Time.time + _maintenanceDuration;
            // Find needs an entry for this resource and gauge; PointerUp only starts maintenance
            // when such an entry exists.
            int maintenance = GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Find((rm) => rm.Resource == Resource.Type && rm.Maintenance == _maintenanceSlot.SpaceShipResource).Unit;

            if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Fuel)
            {
                GameplayManager.Instance.ChangeFuel(maintenance, maintenance, true);
            }
            else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Oxygen)
            {
                GameplayManager.Instance.ChangeOxygen(maintenance, maintenance, true);
            }
            else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Hull)
            {
                GameplayManager.Instance.ChangeHull(maintenance, maintenance, true);
            }
            // Each tick costs one ton. Example: 3 tons with Unit 2 give up to three ticks of 2
            // units over about 0.3 seconds, after which the empty stack unlocks moves and is
            // destroyed.
            NewQuantity(Tons - 1);
            if (Tons == 0)
            {
                _nextMaintenance = float.MaxValue;
                SoundReference.Instance.StopSound();

                View.Instance.SpaceShipView.CanMoveResourceItem = true;

                Destroy();
            }

        }
    }

    /// <summary>
    /// Passing false for deleteParentReference keeps the old slot's Item, for when that slot keeps
    /// or receives another item.
    /// </summary>
    public void ChangeParent(EmptySlot newParentSlot, bool deleteParentReference = true)
    {
        if (ParentSlot != null && deleteParentReference)
        {
            ParentSlot.Item = null;
        }
        _previousParentSlot = ParentSlot;
        IndexSlot = newParentSlot.Index;
        ParentSlot = newParentSlot;
        // The occupant's ResourceItem is stored so that a landing can merge with it; a first child
        // without one gives null. The slot's Item is claimed while the occupant is still there.
        if (ParentSlot.transform.childCount > 0)
        {
            ParentSlot.PreviousItem = ParentSlot.transform.GetChild(0).GetComponent<ResourceItem>();
        }
        ParentSlot.Item = this;
    }

    /// <summary>
    /// Starts a flight from the current world position toward whatever ParentSlot is at each step,
    /// and clears the move lock flag.
    /// </summary>
    public void MoveToParent()
    {
        View.Instance.SpaceShipView.CanMoveResourceItem = false;
        _startTimeMoving = Time.time;
        _initialPosition = transform.position;
    }

    public void Init(EmptySlot parentSlot, Assets.Code.Model.ResourceType resourceType, int tons)
    {
        _isPrefab = false;
        if (parentSlot != null)
        {
            IndexSlot = parentSlot.Index;
            ParentSlot = parentSlot;
            ParentSlot.Item = this;
            // The starting slot also serves as the return slot after maintenance.
            _previousParentSlot = ParentSlot;
        }
        // The resource type must be in Data.Instance.Resources, because its icon is read right
        // away.
        Resource = Data.Instance.Resources.Find((r) => r.Type == resourceType);
        Tons = tons;
        ui.ResourceItemIcon.sprite = Resource.Icon;
        ui.Text.text = tons.ToString();
        transform.localScale = Vector3.one;

    }

    public void PointerDown(BaseEventData pointerData)
    {
        // Pressing does nothing while the item is flying or moves are locked; a right press
        // outside the tutorial is left to PointerUp's context menu.
        if (_startTimeMoving > 0 || !View.Instance.SpaceShipView.CanMoveResourceItem)
        {
            return;
        }
        PointerEventData pointer = pointerData as PointerEventData;
        if (pointer != null && pointer.button == PointerEventData.InputButton.Right && !GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            return;
        }

        // The press time is kept so PointerUp can tell a quick click from a drag.
        _clickTime = Time.time;
        GameplayManager.Instance.SelectedResourceItem = this;
        GameplayManager.Instance.CurrentEmptySlot = ParentSlot;
        // Reparenting to the moving layer takes the item out of its slot, so the slot no longer
        // counts it as a child.
        transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
        if (ParentSlot.Button != null)
        {
            var colorBlock = ParentSlot.Button.colors;
            ParentSlot.Button.targetGraphic.CrossFadeColor(colorBlock.normalColor, colorBlock.fadeDuration, false, true);
        }

        // Arrows mark every maintenance slot whose gauge this resource can feed.
        if (View.Instance.SpaceShipPanelView.gameObject.activeInHierarchy)
        {
            List<MaintenanceSlot> slots = View.Instance.SpaceShipView.ui.ListMaintenanceSlot.FindAll((m) =>
            {
                return GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Exists((rm) => rm.Maintenance == m.SpaceShipResource && rm.Resource == Resource.Type);
            });
            foreach (MaintenanceSlot slot in slots)
            {
                slot.ShowArrow();
            }
        }
    }

    public void PointerUp(BaseEventData pointerData)
    {
        if (_isPrefab)
        {
            return;
        }

        if (_startTimeMoving > 0 || !View.Instance.SpaceShipView.CanMoveResourceItem)
        {
            return;
        }
        View.Instance.SpaceShipView.HideAllMaintenanceArrows();
        PointerEventData pointer = pointerData as PointerEventData;
        // A right release opens the context menu only while the item still sits in its slot; in
        // the tutorial or during a drag, it does nothing.
        if (pointer != null && pointer.button == PointerEventData.InputButton.Right && !GameplayManager.Instance.Player.IsPlayingTutorial && transform.parent != View.Instance.SpaceShipMovingResourceItemView)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            worldPos.z = 0;

            View.Instance.ContextuelResourceMenu.transform.position = worldPos;
            View.Instance.ContextuelResourceMenu.ShowContextualMenuResource(this);
            SoundReference.Instance.PlayButtonPush();
            return;
        }
        else if (pointer != null && pointer.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        // A release belongs to this item only if the press selected it.
        if (GameplayManager.Instance.SelectedResourceItem != this)
        {
            return;
        }

        SoundReference.Instance.PlayButtonPush();
        if (!GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            // The drop popup opens while the item is outside every interaction zone, and the item
            // stays selected for it.
            if (_isDroping)
            {
                View.Instance.SpaceShipView.ShowPopupDrop();
                return;
            }
            else if (Time.time - _clickTime < 0.2f && ParentSlot != null && ParentSlot.SpaceShip != null)
            {
                MoveToParent();
                View.Instance.SpaceShipView.ShowPopupSplitOrDrop();
                return;
            }
        }

        // The flight starts toward the current slot now; the ChangeParent calls below only
        // retarget it, and with no valid target the item simply returns.
        MoveToParent();
        GameplayManager.Instance.SelectedResourceItem = null;
        GameplayManager.Instance.CurrentEmptySlot = null;
        CircleCollider2D collider = GetComponent<CircleCollider2D>();
        // A cast with zero direction finds the colliders that overlap the item's circle at its
        // current position.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, collider.radius, Vector2.zero);
        bool found = false;
        if (hits != null && hits.Length > 0)
        {
            foreach (RaycastHit2D hit in hits)
            {
                // The first slot hit that is empty or holds a resource item wins; a technology or
                // broken marker as the first child rules a slot out.
                if (hit.collider != null && !found)
                {
                    EmptySlot slot = hit.transform.GetComponent<EmptySlot>();
                    if (slot != null)
                    {
                        TechnologyItem technology = null;
                        BrokenSlotItem broken = null;
                        if (slot.transform.childCount > 0)
                        {
                            technology = slot.transform.GetChild(0).GetComponent<TechnologyItem>();
                            broken = slot.transform.GetChild(0).GetComponent<BrokenSlotItem>();
                        }
                        if (technology == null && broken == null)
                        {
                            found = true;
                            GameplayManager.Instance.CurrentEmptySlot = slot;
                        }
                    }
                }
            }
        }

        if (GameplayManager.Instance.CurrentEmptySlot != null)
        {
            MaintenanceSlot maintenanceSlot = GameplayManager.Instance.CurrentEmptySlot as MaintenanceSlot;
            // A maintenance slot that does not accept this resource leaves the item flying home.
            if (maintenanceSlot != null && GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Exists((rm) => rm.Resource == Resource.Type && rm.Maintenance == maintenanceSlot.SpaceShipResource))
            {
                StartMaintenance();
            }
            else if (maintenanceSlot == null && !GameplayManager.Instance.Player.IsPlayingTutorial)
            {
                ResourceItem resource = GameplayManager.Instance.CurrentEmptySlot.GetComponentInChildren<ResourceItem>();
                if (resource != null && resource != this)
                {
                    if (resource.Resource.Type == Resource.Type)
                    {
                        // Example: 18 tons there plus 5 dropped leave 20 there and 3 here, which
                        // move to an empty slot of that ship or else fly home.
                        if (resource.Tons + Tons > 20)
                        {
                            NewQuantity(Tons - 20 + resource.Tons);
                            resource.NewQuantity(20);
                            if (resource.ParentSlot.SpaceShip != null)
                            {
                                EmptySlot slot = resource.ParentSlot.SpaceShip.GetEmptySlot();
                                if (slot != null)
                                {
                                    ChangeParent(slot);
                                    MoveToParent();
                                }
                            }
                        }
                        else
                        {
                            resource.NewQuantity(resource.Tons + Tons);

                            // The flight started above will never land, so moves are unlocked
                            // here.
                            View.Instance.SpaceShipView.CanMoveResourceItem = true;

                            Destroy();
                        }
                    }
                    else
                    {
                        // The other item leaves the target before this one claims it, so
                        // ChangeParent finds no child there and records no PreviousItem; passing
                        // false keeps this item's old slot pointing at the swapped item.
                        resource.ChangeParent(ParentSlot);
                        resource.MoveToParent();
                        resource.transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
                        ChangeParent(GameplayManager.Instance.CurrentEmptySlot, false);
                    }
                }
                else
                {
                    ChangeParent(GameplayManager.Instance.CurrentEmptySlot);
                }
            }
        }
    }

    public void StartMaintenance()
    {
        MaintenanceSlot maintenanceSlot = GameplayManager.Instance.CurrentEmptySlot as MaintenanceSlot;
        ChangeParent(GameplayManager.Instance.CurrentEmptySlot);
        MoveToParent();
        // The first tick is due 0.1 seconds ahead, but FixedUpdate runs it only after the flight
        // has ended.
        _nextMaintenance = Time.time + _maintenanceDuration;
        _maintenanceSlot = maintenanceSlot;

        // Moves stay locked until the gauge is full or the stack runs out.
        View.Instance.SpaceShipView.CanMoveResourceItem = false;

        if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Fuel)
        {
            SoundReference.Instance.PlayFuel();
        }
        else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Oxygen)
        {
            SoundReference.Instance.PlayOxygen();
        }
        else if (_maintenanceSlot.SpaceShipResource == SpaceShipResourceType.Hull)
        {
            SoundReference.Instance.PlayHull();
        }
    }

    public void NewQuantity(int remainingQuantity)
    {
        // The value is stored and shown as given, with no range check.
        Tons = remainingQuantity;
        ui.Text.text = remainingQuantity.ToString();
    }

    public void ShowDropIcon()
    {
        // The drop state changes only while the item is not flying.
        if (_startTimeMoving < 0)
        {
            _isDroping = true;
            ui.DropIcon.gameObject.SetActive(true);
        }
    }

    public void HideDropIcon()
    {
        if (_startTimeMoving < 0)
        {
            _isDroping = false;
            ui.DropIcon.gameObject.SetActive(false);
        }
    }
}
