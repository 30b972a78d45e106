/*
 * Shows the outcome of a probe or a drill as resource items placed in a row of empty slots, and
 * offers a second action. LoadView rebuilds the slot list, clears the old items, and runs the
 * resource search at the stored mine level. It then fills at most six slots and chooses between
 * the drill and the probe, depending on which view is active. UnloadView removes the items and
 * deactivates the slots. The static Instance points to the most recently enabled copy.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ResourceFoundView : MonoBehaviour
{
    [System.Serializable]
    public class UI
    {
        public Animator Animator;
        public Transform ProbeSlots;
        public Transform EmptySlots;
        public Panel PanelButton;
        public Text TextActionButton;
        
    }

    public static ResourceFoundView Instance;

    public UI ui;

    private List<EmptySlot> _listEmptySlot;
    private Action _secondAction;

    public void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// Collects every EmptySlot child and orders it with EmptySlotComparer. It then numbers the
    /// slots 0, 1, 2 and so on in that order, so each slot's Index matches its position in
    /// _listEmptySlot.
    /// </summary>
    void Start()
    {
        _listEmptySlot = new List<EmptySlot>();
        for (var i = 0; i < ui.EmptySlots.childCount; i++)
        {
            _listEmptySlot.Add(ui.EmptySlots.GetChild(i).GetComponent<EmptySlot>());
        }

        _listEmptySlot.Sort(new EmptySlotComparer());

        var index = 0;
        _listEmptySlot.ForEach(slot => slot.Index = index++);
    }

    public void LoadView()
    {
        // Calls Start again so the slot list and indexes are rebuilt on every load.
        Start();

        DestroyEmptySlots();
        ui.Animator.Play("ResourceFound_Show");

        SetActiveStateEmptySlots(true);

        SearchResource();

        //Set one or other text and function if the view was landview or orbitalview
        if (View.Instance.LandView.gameObject.activeInHierarchy || View.Instance.GardenView.gameObject.activeInHierarchy)
        {
            ui.TextActionButton.text = LanguageDictionary.Instance.GetInterfaceDesc("drill");
            _secondAction = ShowPopupDrill;
        }

        else if (View.Instance.OrbitalView.gameObject.activeInHierarchy || View.Instance.OrbitalStarView.gameObject.activeInHierarchy)
        {
            ui.TextActionButton.text = LanguageDictionary.Instance.GetInterfaceDesc("probe");
            _secondAction = ShowPopupProbe;
        }

        ui.Animator.Play("ResourceFound_Show");
        View.Instance.SpaceShipView.ShowOnlyCargoWithAnimation();

        //Show the button ok if it is not yet shown
        if (!ui.PanelButton.IsVisible) ui.PanelButton.Show();

    }

    /// <summary>
    /// Null means no caller panel will be restored after the popup.
    /// </summary>
    private void ShowPopupProbe()
    {
        View.Instance.ProbeView.ShowPopupProbe(null);
    }

    private void ShowPopupDrill()
    {
        View.Instance.DrillView.ShowPopupDrill(null);
    }

    private void SearchResource()
    {
        // This fills ListResourceFound, which the loop below reads.
        GameplayManager.Instance.SearchResource(GameplayManager.Instance.LevelMine);


        var index = 0;
        foreach(var rq in GameplayManager.Instance.ListResourceFound)
        {  
            // Each resource is split into stacks of up to 20 tons, one stack per slot, with at
            // most six slots across all resources. For example, 45 tons of iron fill slots 0, 1
            // and 2 with 20, 20 and 5, and the next resource starts at slot 3. A resource with 0
            // tons takes no slot, and anything past the sixth slot is dropped.
            for (int t = rq.Tons; t > 0 && index < 6; ++index)
            {       
                Transform resourceClone = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference,
                    _listEmptySlot[index].transform.position, Quaternion.identity) as Transform;

                ResourceItem resourceItem = resourceClone.GetComponent<ResourceItem>();
                resourceClone.SetParent(_listEmptySlot[index].transform);

                int tonsInThisSlot = System.Math.Min(t, 20);
                t -= tonsInThisSlot;

                resourceItem.Init(_listEmptySlot[index], rq.ResourceType, tonsInThisSlot);
                // The scale is reset after parenting so the item is shown at its prefab size
                // inside the slot.
                resourceClone.localScale = Vector3.one;
            }
        }
    }

    public void SecondAction()
    {
        // Runs whichever drill or probe action LoadView chose last.
        _secondAction.Invoke();
    }

    void ShowMaintenanceSlot()
    {
        ui.ProbeSlots.gameObject.SetActive(true);
    }

    public void UnloadView()
    {
        View.Instance.SpaceShipView.Hide();
        DestroyEmptySlots();
        SetActiveStateEmptySlots(false);
    }

    private void DestroyEmptySlots()
    {
        foreach (var slot in _listEmptySlot)
        {
            for (int i = 0; i < slot.transform.childCount; i++)
            {
                // Destroy only takes effect at the end of the frame, so DetachChildren is what
                // leaves the slot with no children right away.
                Destroy(slot.transform.GetChild(i).gameObject);
            }
            slot.transform.DetachChildren();
        }
    }

    private void SetActiveStateEmptySlots(bool isActive)
    {
        foreach (var slot in _listEmptySlot)
        {
            slot.gameObject.SetActive(isActive);
        }
    }

    public void HideResourceFoundView()
    {
        // Plays the hide animation, then hides the cargo and the button that LoadView showed.
        ui.Animator.Play("ResourceFound_Hide");
        View.Instance.SpaceShipView.HideCargo();
        ui.PanelButton.Hide();
    }

    private void ChangeViewExtern()
    {
        // Returns to the view that matches the selected object's type. Any other type leaves the
        // current view unchanged.
        if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GasPlanet)
        {
            View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet)
        {
            View.Instance.LandView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet)
        {
            View.Instance.GardenView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star)
        {
            View.Instance.OrbitalStarView.ChangeView();
        }
    }
}
