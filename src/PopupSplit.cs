using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Splits the selected stack in two with a slider; SpaceShipView.SplitResource then leaves
/// LeftPart in place and puts RightPart in a free slot.
/// </summary>
public class PopupSplit : Popup
{
    [System.Serializable]
    public class UI { public Slider Slider; public Text LeftText; public Text RightText; };

    public UI ui;

    public int LeftPart;
    public int RightPart;

    private int _tons;

    /// <summary>
    /// The slider picks RightPart from 1 to one less than the stack, half of it to start with.
    /// </summary>
    public override void Show()
    {
        _tons = GameplayManager.Instance.SelectedResourceItem.Tons;
        ui.Slider.minValue = 1;
        ui.Slider.maxValue = _tons - 1;
        ui.Slider.value = _tons / 2;
        Slider_ValueChanged(ui.Slider.value);
        base.Show();
    }

    public void Slider_ValueChanged(float value)
    {
        RightPart = (int)value;
        LeftPart = _tons - RightPart;
        ui.LeftText.text = LeftPart.ToString();
        ui.RightText.text = RightPart.ToString();
    }
}
