using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits the width of the object to the preferred width of its text, plus Padding.
/// </summary>
public class SizeFitter : MonoBehaviour
{
    public float Padding = 20f;

    public void UpdateSize()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(GetComponentInChildren<Text>().preferredWidth + Padding, rect.sizeDelta.y);
    }
}
