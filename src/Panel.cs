using UnityEngine;

/// <summary>
/// A group of controls shown and hidden by its animator ("Show"/"Hide" triggers); Hide leaves the
/// object active, Show also reactivates it.
/// </summary>
public class Panel : MonoBehaviour
{
    public bool IsVisible { get; private set; }

    public void Show()
    {
        gameObject.SetActive(true);
        IsVisible = true;
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Show");
        }
    }

    public void Hide()
    {
        IsVisible = false;
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Hide");
        }
    }
}
