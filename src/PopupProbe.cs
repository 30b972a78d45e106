/*
 * Drives a depth slider: Add and Subtract move the slider by one, and Slider_ValueChanged stores
 * the value and refreshes the description, the number and the bar color.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupProbe : Popup {
    #region >> Spread panel

    [System.Serializable]
    public class UI { public Slider Slider; public Text Description; public Text FuelText; public Image SlideBar; };

    #endregion

    #region >> Test inspector

    public UI ui;

    #endregion

    /// <summary>
    /// float.MinValue marks that no value has been chosen yet, so Awake then starts from 5.
    /// </summary>
    private float _value = float.MinValue;

    #region << Awake >>

    public override void Awake() {
        base.Awake();
        if (_value == float.MinValue) {
            _value = 5;
        }
        Slider_ValueChanged(_value);
    }

    #endregion

    public void Add() {
        ui.Slider.value = ui.Slider.value + 1;
    }

    public void Subtract() {
        ui.Slider.value = ui.Slider.value - 1;
    }

    #region << Value Changed >>

    public void Slider_ValueChanged(float value) {
        _value = value;

        // Without a language dictionary, the value is only stored and nothing on screen changes.
        if (LanguageDictionary.Instance != null)
        {
            ui.Description.text = string.Format(LanguageDictionary.Instance.GetInterfaceDesc("mineDepth"), (int)value);
            ui.FuelText.text = ((int)value).ToString();
            Color color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            // The color uses the raw float while the label truncates: 7.5 shows 7 but is above 7,
            // so it gets the problem color; 5 gets the warning color and 4 the no-problem color.
            if (value > 7)
            {
                color = RenderingReference.Instance.RenderingData.ColorProblem;
            }
            else if (value > 4)
            {
                color = RenderingReference.Instance.RenderingData.ColorWarning;
            }
            ui.SlideBar.color = color;
        }
    }

    #endregion
}
