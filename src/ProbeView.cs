/*
 * Runs the probe popup, in which the player picks a depth between 0 and 10 on a slider, paid for
 * with fuel. A caller may pass a panel. That panel is hidden while the popup is open, shown again
 * when the flow ends, and then forgotten. Launching spends the chosen fuel, stores the depth as
 * the mine level, and switches to the resource-found view.
 */
using Assets.Code.Model.SolarSystem;
using UnityEngine;

public class ProbeView : MonoBehaviour
{
    public PopupProbe PopupProbe;
    private Panel _panel;

    public void Awake()
    {
        PopupProbe.Awake();
    }

    public void LaunchProbe()
    {
        // A depth of 0 is rejected with the "mineErrorDepth0" message, and the caller's panel
        // comes back.
        if (PopupProbe.ui.Slider.value > 0)
        {
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.HydrogenProbe, () =>
            {
                // Only this callback spends fuel and sets LevelMine. The sound, the view change
                // and the achievement below happen after DoActionWithTechnology returns, whatever
                // it did with the callback.
                GameplayManager.Instance.ChangeFuel(-(int)PopupProbe.ui.Slider.value, true);
                GameplayManager.Instance.LevelMine = (int)PopupProbe.ui.Slider.value;
            }, null);

            SoundReference.Instance.PlayProbe();

            View.Instance.ResourceFoundView.GetComponent<ViewConfiguration>().ChangeView();

            if (View.Instance.PreviousView == View.Instance.OrbitalStarView.transform)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementType.ProbeAStarForFuel);
            }
        }
        else
        {
            View.Instance.ShowPopup("mineErrorDepth0", ShowPanel);
        }
    }

    public void ShowPopupProbe(Panel panel)
    {
        // Re-runs PopupProbe.Awake before each opening.
        Awake();
        _panel = panel;
        ShowPopupProbe();
    }

    public void ShowPopupProbe()
    {
        HidePanel();

        // The selected object is cast to IHasResources. A dry object shows "planetDry" and
        // restores the caller's panel if one was given.
        var sp = (IHasResources)GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<SpatialObjectInfo>();
        if (!sp.HasResources())
        {
            if (_panel != null)
            {
                View.Instance.ShowPopup("planetDry", _panel.Show);
            }

            else
            {
                View.Instance.ShowPopup("planetDry");
            }

            return;
        }
        
        GameplayManager.Instance.DoActionWithTechnology(TechnologyType.HydrogenProbe, () =>
        {
            // The depth is capped at 10 and at the current fuel. For example, with 4 fuel the
            // maximum is 4 and the minimum is 0, so a previous value of 7 is clamped to 4.
            PopupProbe.ui.Slider.maxValue = Mathf.Min(10, GameplayManager.Instance.Player.Fuel);
            PopupProbe.ui.Slider.minValue = Mathf.Min(0, PopupProbe.ui.Slider.maxValue);
            PopupProbe.ui.Slider.value = Mathf.Clamp(PopupProbe.ui.Slider.value, PopupProbe.ui.Slider.minValue,
                PopupProbe.ui.Slider.maxValue);
            PopupProbe.Show();

        }, ShowPanel);
    }

    public void HidePopupProbe()
    {
        PopupProbe.Hide();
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

        // Clearing the panel after showing it means a later ShowPanel or HidePanel won't touch it
        // again.
        _panel = null;
    }
}
