/*
 * A slot that feeds a ship gauge from resources dropped on it. Its arrow animator hints where a
 * dragged resource may go, and ShowFull plays once the gauge is filled; _isVisible stops repeated
 * show or hide calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaintenanceSlot : EmptySlot {

    [System.Serializable]
    public class UI { public Animator ArrowAnimator; public Animator FullAnimator; public Image[] ResourceIcons; };

    public UI ui;

    public SpaceShipResourceType SpaceShipResource;
    private bool _isVisible;

    public void InvisibleArrow()
    {
        // _isVisible is left unchanged, so if the arrow was shown, ShowArrow does nothing until
        // HideArrow has run.
        ui.ArrowAnimator.SetBool("Invisible", true);
    }

    public void HideArrow()
    {
        if (_isVisible)
        {
            _isVisible = false;
            ui.ArrowAnimator.SetBool("Invisible", false);
            ui.ArrowAnimator.SetBool("Show", false);
        }
    }

    public void ShowArrow()
    {
        if (!_isVisible)
        {
            ui.ArrowAnimator.SetBool("Invisible", false);
            ui.ArrowAnimator.SetBool("Show", true);
            _isVisible = true;
        }
    }

    public void ShowFull()
    {
        ui.FullAnimator.Play("Full");
    }
}
