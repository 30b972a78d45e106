using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen Image on the same object. A fade raises its alpha to 1 in Duration seconds, runs
/// the actions given, then the image fades away again; an image shown with nothing to wait for
/// (e.g. the black screen at the start of a scene) fades away too.
/// </summary>
public class FadeToBlack : MonoBehaviour
{
    /// <summary>
    /// Short enough that a view has changed when the tutorial goes on after a change of view
    /// (TutorialView.NextStepAfterChangeView waits 0.15 s).
    /// </summary>
    public float Duration = 0.1f;

    private Image _image;
    private Action _onFaded;
    private bool _isFading;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _image.color = Color.black;
    }

    public void StartFadeToBlack(Action onFaded)
    {
        StartFade(Color.black, onFaded);
    }

    public void StartFadeOutWhite(Action onFaded)
    {
        StartFade(Color.white, onFaded);
    }

    /// <summary>
    /// A fade started while another runs keeps its alpha, and both actions run at its end, in order.
    /// </summary>
    private void StartFade(Color color, Action onFaded)
    {
        gameObject.SetActive(true);
        color.a = _image.enabled ? _image.color.a : 0f;
        _image.color = color;
        _image.enabled = true;
        _onFaded += onFaded;
        _isFading = true;
    }

    private void Update()
    {
        if (!_image.enabled)
        {
            return;
        }
        Color color = _image.color;
        color.a = Mathf.Clamp01(color.a + (_isFading ? 1f : -1f) * Time.deltaTime / Duration);
        _image.color = color;
        if (_isFading && color.a >= 1f)
        {
            _isFading = false;
            Action onFaded = _onFaded;
            _onFaded = null;
            if (onFaded != null)
            {
                onFaded();
            }
        }
        else if (!_isFading && color.a <= 0f)
        {
            _image.enabled = false;
        }
    }
}
