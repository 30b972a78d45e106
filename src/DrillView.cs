/*
 * Drives the drill popup for the selected planet. ShowPopupDrill checks that the planet has
 * resources and sizes the depth slider from fuel. Drill then spends fuel equal to the chosen depth
 * and moves to the resource-found view. An optional Panel passed in is hidden while the popup is
 * open, and ShowPanel shows it again once and then forgets it.
 */
using System;
using System.Runtime.Serialization.Formatters;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Code.Model.SolarSystem;

public class DrillView : MonoBehaviour
{
    #region Properties
    
    #endregion

    #region Fields

    /// <summary>
    /// Panel hidden while the drill popup is shown; ShowPanel shows it once and clears it.
    /// </summary>
    private Panel _panel;

    [Serializable] public class UI
    {
        public PopupDrill PopupDrill;
    }
    public UI ui;

    #endregion

    #region Methods

    public void Awake()
    {
        ui.PopupDrill.Awake();
    }

    /// <summary>
    /// Depth 0 is refused with a popup that gets ShowPanel as its callback. Otherwise the delegate
    /// spends the depth as fuel and records it as LevelMine. The sound and view change follow the
    /// call directly, not inside the delegate.
    /// </summary>
    public void Drill()
    {
        if (ui.PopupDrill.ui.Slider.value > 0)
        {
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, delegate
                                                    {
                                                        GameplayManager.Instance.ChangeFuel(-(int) ui.PopupDrill.ui.Slider.value, true);
                                                        GameplayManager.Instance.LevelMine = (int) ui.PopupDrill.ui.Slider.value;
                                                    }, null);
            SoundReference.Instance.PlayDrill();
            View.Instance.ResourceFoundView.GetComponent<ViewConfiguration>().ChangeView();
        }
        else
        {
            View.Instance.ShowPopup("mineErrorDepth0", ShowPanel, TextAnchor.UpperCenter);
        }
    }

    public void ShowPopupDrill(Panel panel)
    {
        // Calls Awake again so the popup is set up before each show.
        Awake();
        _panel = panel;
        ShowPopupDrill();
    }

    private void ShowPopupDrill()
    {
        HidePanel();
        PlanetInfo planet = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
        // A dry planet gets a popup, and with a panel, _panel.Show is passed as its callback;
        // _panel is not cleared on this path.
        if (planet.HasResources() == false)
        {
            if (_panel != null)
            {
                View.Instance.ShowPopup("planetDry", _panel.Show, TextAnchor.UpperCenter);
            }
            else
            {
                View.Instance.ShowPopup("planetDry", null, TextAnchor.UpperCenter);
            }
            return;
        }

        GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, delegate {
                                                                                           // Depth is capped at 10 and at current fuel: fuel 4
                                                                                           // gives a range of 0 to 4, and fuel 15 gives 0 to
                                                                                           // 10. The old value is then clamped into the new
                                                                                           // range.
                                                                                           ui.PopupDrill.ui.Slider.maxValue = Mathf.Min(10, GameplayManager.Instance.Player.Fuel);
                                                                                           ui.PopupDrill.ui.Slider.minValue = Mathf.Min(0, ui.PopupDrill.ui.Slider.maxValue);
                                                                                           ui.PopupDrill.ui.Slider.value = Mathf.Clamp(ui.PopupDrill.ui.Slider.value, ui.PopupDrill.ui.Slider.minValue, ui.PopupDrill.ui.Slider.maxValue);
                                                                                           gameObject.SetActive(true);
                                                                                           ui.PopupDrill.Show();
                                                                                       },
        ShowPanel);
    }

    public void HidePopupDrill()
    {
        ui.PopupDrill.Hide();
    }

    public void HidePanel()
    {
        if (_panel != null)
        {
            _panel.Hide();
        }
    }

    public void ShowPanel()
    {
        if (_panel != null)
        {
            _panel.Show();
        }
        _panel = null;
    }

    #endregion
}
