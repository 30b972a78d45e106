/*
 * Scene object for a body in the solar system view that handles its selection highlight, its popup
 * and which of its 2D and 3D renders show. Selecting the body the player orbits opens the orbit
 * choice instead of the popup. Otherwise ShowSelection deselects the previous object, sets the
 * animator flag and positions the popup at this object.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using UnityEngine.UI;

public class SpatialObject : MonoBehaviour
{
    [System.Serializable]
    public class UI
    {
        public Animator Selection;
        public Transform Render2D;
        public Transform Render3D;
        public RectTransform Rect;
    }

    public UI ui;
    public SpatialObjectInfo Info;

    /// <summary>
    /// Compares the player's orbit index with Info.Index to tell the orbited body from the others.
    /// </summary>
    public void Select()
    {
        if (GameplayManager.Instance.Player.IndexOrbitSpatialObject == this.Info.Index)
        {
            GameplayManager.Instance.Player.SelectedSpatialObjectInfo = this.Info;
            View.Instance.SolarSystemView.ChooseOrbitSpatialObject();
        }
        else
        {
            this.ShowSelection();
        }
    }

    public void ShowSelection()
    {
        // On désélectionne l'objet spatial en cours si différent de celui-ci
        if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo != null && GameplayManager.Instance.Player.SelectedSpatialObjectInfo != this.Info)
        {
            View.Instance.SolarSystemView.HideSelection();
        }

        // The Animator parameter is set only on active objects; the selected info and popup are
        // updated either way.
        if (this.gameObject.activeInHierarchy)
        {
            this.ui.Selection.SetBool("Selected", true);
        }
        GameplayManager.Instance.Player.SelectedSpatialObjectInfo = this.Info;
        // Only the popup's X follows this object's world position.
        SolarSystemView.Instance.ui.PopupSpatialObject.PositionX = this.ui.Rect.transform.position.x;
        SolarSystemView.Instance.ShowPopup();
        SoundReference.Instance.PlayTouchPlanet();
    }

    /// <summary>
    /// The Selected flag is cleared only while the solar system view is the current view. Otherwise
    /// it stays set. deselectObject also clears the player's selected object.
    /// </summary>
    public void HideSelection(bool deselectObject = true)
    {
        if (this.gameObject.activeInHierarchy)
        {
            if (View.Instance.CurrentView == View.Instance.SolarSystemView.transform)
            {
                this.ui.Selection.SetBool("Selected", false);
            }
        }
        if (deselectObject)
        {
            GameplayManager.Instance.Player.SelectedSpatialObjectInfo = null;
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        // Stations and abandoned ships show only the 2D render and leave Render3D as it was; stars
        // show both, and every other type shows only 3D.
        if (this.Info.Type == SpatialObjectType.AbandonedSpaceShip ||
            this.Info.Type == SpatialObjectType.SpaceStation ||
            this.Info.Type == SpatialObjectType.SpaceStationLegacy)
        {
            this.ui.Render2D.gameObject.SetActive(true);
        }
        else if (this.Info.Type == SpatialObjectType.Star)
        {
            this.ui.Render2D.gameObject.SetActive(true);
            this.ui.Render3D.gameObject.SetActive(true);
        }
        else
        {
            this.ui.Render2D.gameObject.SetActive(false);
            this.ui.Render3D.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
