using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the root of each view. ChangeView makes this view View.CurrentView and activates it; once the
/// fade to black is complete, the view left gets "UnloadView" and is deactivated (unless this view
/// is drawn over it), this view is active again and gets "LoadView", then the action runs.
/// The messages are broadcast, so sub-views below the root (e.g. those of the orbital view) get
/// them too while they are active.
/// </summary>
public class ViewConfiguration : MonoBehaviour
{
    [Serializable]
    public class ScreenTransition
    {
        /// <summary>
        /// The view left that this transition is for; null for any view without its own.
        /// </summary>
        public Transform PreviousView;
        public bool NoFadeToBlack;
    }

    public List<ScreenTransition> ScreenTransitions = new List<ScreenTransition>();

    /// <summary>
    /// The view left stays active and loaded under this one, e.g. the found resources over the
    /// land view, or a cutscene over the view it starts from (the cutscene unloads it itself).
    /// </summary>
    public bool KeepPreviousView;

    public void ChangeView()
    {
        ChangeView(null);
    }

    public void ChangeView(Action afterLoad)
    {
        View view = View.Instance;
        Transform previous = view.CurrentView;
        // Updated before UnloadView, which may read PreviousView.
        view.PreviousView = previous;
        view.PreviousViewConfiguration = previous != null ? previous.GetComponent<ViewConfiguration>() : null;
        view.CurrentView = transform;
        view.CurrentViewConfiguration = this;
        gameObject.SetActive(true);
        // The main button of the view entered is disabled by its caller, after this.
        if (MainView.Instance != null)
        {
            MainView.Instance.DisableMainButton(null);
        }

        ScreenTransition transition = ScreenTransitions.Find(t => t.PreviousView == previous) ?? ScreenTransitions.Find(t => t.PreviousView == null);
        Action load = delegate
        {
            if (previous != null && !KeepPreviousView)
            {
                previous.BroadcastMessage("UnloadView", SendMessageOptions.DontRequireReceiver);
                if (previous != transform)
                {
                    previous.gameObject.SetActive(false);
                }
            }
            // The view left may have hidden this one in its UnloadView (the found resources hide the ship view).
            gameObject.SetActive(true);
            BroadcastMessage("LoadView", SendMessageOptions.DontRequireReceiver);
            if (afterLoad != null)
            {
                afterLoad();
            }
        };
        if ((transition == null || !transition.NoFadeToBlack) && view.FadeToBlack != null)
        {
            view.FadeToBlack.StartFadeToBlack(load);
        }
        else
        {
            load();
        }
    }
}
