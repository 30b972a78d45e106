/*
 * Shows the scrollbar only while the panel is taller than its container. Heights are compared each
 * frame by sizeDelta, so equal heights hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideScrollBar : MonoBehaviour
{
    public UI ui;

    [System.Serializable]
    public class UI
    {
        public Scrollbar Scrollbar;
        public RectTransform Container;
        public RectTransform Panel;
    }

    private void Update()
    {
        if (ui.Panel.sizeDelta.y > ui.Container.sizeDelta.y) ui.Scrollbar.gameObject.SetActive(true);
        else ui.Scrollbar.gameObject.SetActive(false);
    }
}
