using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the fuel, oxygen and hull gauges of the main view.
/// </summary>
public class Gauge : MonoBehaviour
{
    public Image Fill;

    public void SetValue(int value)
    {
        Fill.fillAmount = value / 100f;
    }
}
