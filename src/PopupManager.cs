/*
 * Tracks shown popups, finishing each hide after a delay and keeping one modal panel and camera
 * animation in step with whether a visible modal popup remains. Show adds a popup and moves the
 * modal parent to it from the last other modal; Hide records the start time, and Update later
 * removes the popup and returns the modal parent to the last remaining modal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class manages all popups in the game.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    public float PopupHideDuration = 0.25f;
    public List<Popup> Popups = new List<Popup>();
    public bool RemainsModalPopups;

    private void OnEnable()
    {
        Instance = this;
    }
    private void Update()
    {
        for (var i = 0; i < Popups.Count; i++)
        {
            Popup popup = Popups[i];
            // A hidden popup is finished only once PopupHideDuration seconds have passed since
            // StartHide, e.g. hidden at 10.0 with 0.25 it is removed on the first frame at or
            // after 10.25.
            if (!popup.IsVisible && (popup.StartHide + PopupHideDuration <= Time.time))
            {
                popup.EndHide();
                if (popup.IsModal)
                {
                    popup.SetInitialParent();
                    Popup findModalPopup = Popups.FindLast(delegate (Popup p)
                    {
                        return ((p != popup) && p.IsModal);
                    });
                    if (findModalPopup != null)
                    {
                        findModalPopup.SetModalParent();
                    }
                }
                Popups.Remove(popup);
                // Stepping back keeps the popup that shifted into slot i from being skipped.
                i--;
            }
        }
        RemainsModalPopups = Popups.Exists(delegate (Popup p)
        {
            return (p.IsVisible && p.IsModal);
        });
        // Panel and camera change only when their visible state differs, so each animation plays
        // once per transition.
        if (RemainsModalPopups && !View.Instance.ModalPanelPopup.IsVisible)
        {
            View.Instance.ModalPanelPopup.Show();
            View.Instance.AnimatorCameras.Play("Camera_ModalShow");
        }
        else if (!RemainsModalPopups && View.Instance.ModalPanelPopup.IsVisible)
        {
            View.Instance.ModalPanelPopup.Hide();
            View.Instance.AnimatorCameras.Play("Camera_ModalHide");
        }
    }
    public void Show(Popup popup)
    {
        popup.StartShow();
        Popups.Add(popup);
        if (popup.IsModal)
        {
            Popup findModalPopup = Popups.FindLast(delegate (Popup p)
            {
                return ((p != popup) && p.IsModal);
            });
            if (findModalPopup != null)
            {
                findModalPopup.SetInitialParent();
            }
            popup.SetModalParent();
        }
    }
    public void Hide(Popup popup)
    {
        if (popup.IsVisible)
        {
            popup.StartHide = Time.time;
            popup.HideAnimation();
        }
    }
}
