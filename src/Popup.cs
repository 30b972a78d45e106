using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every popup. Show and Hide go through PopupManager when one exists: the hide animation
/// gets PopupHideDuration seconds before EndHide deactivates the popup, and a modal popup is moved
/// under View.ModalPanelPopup while it is the newest one shown.
/// </summary>
public class Popup : MonoBehaviour
{
    public Text Description;
    public Scrollbar ScrollBar;
    public bool IsModal;
    /// <summary>
    /// Time.time of the last hide, set by PopupManager.
    /// </summary>
    public float StartHide;

    public bool IsVisible { get; private set; }

    protected Animator _animator;
    protected bool _infoLoaded;

    private Transform _initialParent;

    /// <summary>
    /// Also called directly before the popup is first activated, so it may run twice.
    /// </summary>
    public virtual void Awake()
    {
        _animator = GetComponent<Animator>();
        if (_initialParent == null)
        {
            _initialParent = transform.parent;
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (PopupManager.Instance != null)
        {
            PopupManager.Instance.Show(this);
        }
        else
        {
            StartShow();
        }
        LoadInfo();
    }

    public virtual void Show(string description)
    {
        Description.text = description;
        Show();
    }

    public virtual void Hide()
    {
        if (PopupManager.Instance != null)
        {
            PopupManager.Instance.Hide(this);
        }
        else
        {
            HideAnimation();
            EndHide();
        }
    }

    public void StartShow()
    {
        IsVisible = true;
        if (_animator != null)
        {
            _animator.SetTrigger("Show");
        }
    }

    public void HideAnimation()
    {
        IsVisible = false;
        if (_animator != null)
        {
            _animator.SetTrigger("Hide");
        }
    }

    public void EndHide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides at once, without the hide animation.
    /// </summary>
    public void Deactivate()
    {
        IsVisible = false;
        gameObject.SetActive(false);
    }

    public void SetInitialParent()
    {
        transform.SetParent(_initialParent, false);
    }

    public void SetModalParent()
    {
        if (_initialParent == null)
        {
            _initialParent = transform.parent;
        }
        transform.SetParent(View.Instance.ModalPanelPopup.transform, false);
    }

    /// <summary>
    /// Fills the popup's content; runs at each Show.
    /// </summary>
    protected virtual void LoadInfo()
    {
    }
}
