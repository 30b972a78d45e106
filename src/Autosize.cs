/*
 * Each frame, scales the image uniformly by how far the screen's height-to-width ratio differs
 * from the image's preferred ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class Autosize : MonoBehaviour
{
    private RectTransform _rect;

    private float _initialRatio;

    private Image _image;
    
    private void Start()
    {
        _rect = GetComponent<RectTransform>();
        _image = GetComponent<Image>();
        _initialRatio = _image.preferredHeight / _image.preferredWidth;
    }

    private void Update()
    {
        Resize();
    }

    private void Resize()
    {
        float ratio = (float)Screen.height / Screen.width;

        float multiplier = 1f;

        // The larger ratio is divided by the smaller, so the multiplier is never below 1. For
        // example, an image ratio of 2 on a 1920x1080 landscape screen (0.5625) gives about 3.56.
        if (_initialRatio > ratio) multiplier = _initialRatio / ratio;
        else multiplier = ratio / _initialRatio;

        _rect.localScale = Vector3.one * multiplier;
    }
}
