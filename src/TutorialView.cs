/*
 * Runs a step-by-step tutorial from the inspector-configured Steps list. Update starts the first
 * step once the player is in the tutorial. Each NextStep moves the popup, tooltip, arrows and
 * enabled buttons from the previous step to the current one, then hooks a listener on the step's
 * NextStepTrigger that calls NextStep again, so the player advances by clicking the highlighted
 * object. ReadStep adds game setup tied to fixed step indices. The methods share CurrentStep, the
 * _textId text counter and the stored delegates that unhook the previous trigger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The view of the tutorial.
/// </summary>
public class TutorialView : MonoBehaviour
{
    /// <summary>
    /// This structure can be used to make new nameGroups : each functionality of the view must end inside a nameGroup
    /// </summary>
    [System.Serializable]
    public class UI
    {
        // Description of the UI element.
        public Popup PopupTutorial;
        public Popup TooltipTutorial;

        /// <summary>
        /// Each arrow is reparented under its step's target, so it moves with that object until the
        /// next step.
        /// </summary>
        public RectTransform Arrow1;
        public RectTransform Arrow2;

        /// <summary>
        /// ChangeStateButtons never enables or disables these buttons. This matters at the end of
        /// the tutorial too, where whole canvases are switched back on.
        /// </summary>
        public List<Button> ButtonsException;
    }

    /// <summary>
    /// One tutorial step. Its fields are set in the inspector, and ReadStep rewrites some targets
    /// at step 0 with objects that only exist at runtime.
    /// </summary>
    [System.Serializable]
    public class TutorialStep
    {
        public string Name;

        /// <summary>
        /// PositionArrow1 is an anchored position relative to Target. RotationArrow1 is in degrees
        /// around Z.
        /// </summary>
        [Header("Arrow1")]
        public Vector2 PositionArrow1;
        public float RotationArrow1;
        /// <summary>
        /// When Target is null, Arrow1 is hidden for the step.
        /// </summary>
        public Transform Target;

        [Header("Arrow2")]
        public Vector2 PositionArrow2;
        public float RotationArrow2;
        public Transform Target2;

        [Header("Information")]
        public bool ShowPopupTutorial;
        public bool ShowTooltipTutorial;
        /// <summary>
        /// When true, clicking the trigger advances through the delayed coroutine instead of
        /// calling NextStep at once.
        /// </summary>
        public bool AfterChangeView;

        /// <summary>
        /// Enabled when the step starts and disabled again when the following step starts.
        /// </summary>
        [Space(10)]
        public List<Transform> InteractiveObjects;

        /// <summary>
        /// Only the first Button and the first entry of the first EventTrigger under this transform
        /// get the advance listener.
        /// </summary>
        [Space(10)]
        public Transform NextStepTrigger;

        /// <summary>
        /// If set, AnimationName is played on it when the step starts.
        /// </summary>
        [Header("Animation")]
        public Animator Animator;
        public string AnimationName;

        public bool ShowUpOnMobile = true;
    }

    public UI ui;

    /// <summary>
    /// ReadStep indexes entries up to 34 directly, so the list needs at least 35 steps and must
    /// keep those positions when reordered.
    /// </summary>
    public List<TutorialStep> Steps;

    /// <summary>
    /// Index of the next step to show. After NextStep returns, the visible step is CurrentStep - 1,
    /// which is the index ReadText uses.
    /// </summary>
    public int CurrentStep;

    /// <summary>
    /// Set in OnEnable, so the most recently enabled instance wins.
    /// </summary>
    public static TutorialView Instance;

    /// <summary>
    /// Makes the first step start exactly once, on the first frame where IsPlayingTutorial is true.
    /// </summary>
    bool _firstUpdate = true;

    /// <summary>
    /// Index of the next tutorial text. It goes up once for a popup and once for a tooltip in every
    /// step that shows them.
    /// </summary>
    private int _textId;

    /// <summary>
    /// These delegates are kept so the listener added to the previous trigger can be removed.
    /// Removal needs the same delegate instance, so a new lambda would not work.
    /// </summary>
    private UnityEngine.Events.UnityAction _prevDelegate;
    private UnityEngine.Events.UnityAction<BaseEventData> _prevDelegateTrigger;

    public void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// LoadView is called right after a view is fully loaded (i.e. the animation of view change is complete)
    /// </summary>
    public void LoadView()
    {
    }

    private void Update()
    {
        if (_firstUpdate && GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            _firstUpdate = false;
            NextStep();
        }
    }

    /// <summary>
    /// Rewrites the texts of the step already on screen without advancing. For example, if a step
    /// showed texts 4 (popup) and 5 (tooltip), _textId is now 6, so the popup rereads 6 - 2 = 4 and
    /// the tooltip rereads 6 - 1 = 5. Calling this before any step has run makes the index -1 and
    /// throws.
    /// </summary>
    public void ReadText()
    {
        TutorialStep a_step = Steps[CurrentStep - 1];

        if (a_step.ShowPopupTutorial)
        {
            // NextStep reads the popup's text before the tooltip's.
            ui.PopupTutorial.Description.text = AdventureReader.ReadTutorial(_textId - (a_step.ShowTooltipTutorial ? 2 : 1));
        }

        if (a_step.ShowTooltipTutorial)
        {
            ui.TooltipTutorial.Description.text = AdventureReader.ReadTutorial(_textId - 1);
        }
    }

    /// <summary>
    /// Used as a trigger's listener when the step has AfterChangeView set.
    /// </summary>
    public void NextStepAfterChangeView()
    {
        Debug.Log("NextStepAfterChangeView");
        // A second click within the wait restarts it, so the step goes on once.
        StopCoroutine("NextStepAsync");
        StartCoroutine("NextStepAsync");
    }

    /// <summary>
    /// Overload matching the EventTrigger callback signature. The event data is ignored.
    /// </summary>
    public void NextStepAfterChangeView(BaseEventData eventData)
    {
        NextStepAfterChangeView();
    }

    /// <summary>
    /// StopCoroutine finds this coroutine by its string name, so the method name must match that
    /// string. The 0.15 s wait means NextStep runs on a later frame than the click.
    /// </summary>
    public System.Collections.IEnumerator NextStepAsync()
    {
        Debug.Log("NextStepAsync 1");
        yield return new WaitForSeconds(0.15f);
        Debug.Log("NextStepAsync 2");
        NextStep();
    }

    /// <summary>
    /// Shows step CurrentStep, undoes what the previous step set up, and then advances the counter.
    /// </summary>
    public void NextStep()
    {
        // When every step has been shown, this block is skipped, but ReadStep and the counter
        // increment below still run.
        if (CurrentStep < Steps.Count)
        {
            TutorialStep a_step = Steps[CurrentStep];
            TutorialStep a_previousStep = null;

            if (CurrentStep > 0)
            {
                a_previousStep = Steps[CurrentStep - 1];
            }

            if (a_step.Animator != null)
            {
                a_step.Animator.Play(a_step.AnimationName);
            }

            // The popup is hidden only when the previous step showed it and this one does not.
            // Consecutive popup steps keep it open and just swap the text, so Show is not
            // replayed.
            if (a_previousStep != null && a_previousStep.ShowPopupTutorial && !a_step.ShowPopupTutorial)
            {
                ui.PopupTutorial.Hide();
            }

            if (a_step.ShowPopupTutorial)
            {
                if (a_previousStep == null || !a_previousStep.ShowPopupTutorial)
                {
                    ui.PopupTutorial.Show();
                }

                // The popup reads its text before the tooltip, so in a step with both, the popup
                // gets the lower text index.
                ui.PopupTutorial.Description.text = AdventureReader.ReadTutorial(_textId);
                _textId++;
            }

            if (a_previousStep != null && a_previousStep.ShowTooltipTutorial && !a_step.ShowTooltipTutorial)
            {
                ui.TooltipTutorial.Hide();
            }

            if (a_step.ShowTooltipTutorial)
            {
                if (a_previousStep == null || !a_previousStep.ShowTooltipTutorial)
                {
                    ui.TooltipTutorial.Show();
                }

                ui.TooltipTutorial.Description.text = AdventureReader.ReadTutorial(_textId);
                _textId++;
            }
            if (a_step.Target != null)
            {
                // Passing false for worldPositionStays makes the anchoredPosition below relative
                // to the new target.
                ui.Arrow1.SetParent(a_step.Target, false);
                ui.Arrow1.anchoredPosition = a_step.PositionArrow1;
                ui.Arrow1.rotation = Quaternion.Euler(0, 0, a_step.RotationArrow1);
                ui.Arrow1.gameObject.SetActive(true);
            }
            else
            {
                ui.Arrow1.gameObject.SetActive(false);
            }

            if (a_step.Target2 != null)
            {
                ui.Arrow2.SetParent(a_step.Target2, false);
                ui.Arrow2.anchoredPosition = a_step.PositionArrow2;
                ui.Arrow2.rotation = Quaternion.Euler(0, 0, a_step.RotationArrow2);
                ui.Arrow2.gameObject.SetActive(true);
            }
            else
            {
                ui.Arrow2.gameObject.SetActive(false);
            }

            // The previous step's objects are disabled before the current ones are enabled, so an
            // object listed in both steps ends up enabled.
            if (a_previousStep != null)
            {
                for (int i = 0; i < a_previousStep.InteractiveObjects.Count; i++)
                {
                    ChangeStateButtons(a_previousStep.InteractiveObjects[i], false);
                }
            }

            for (int i = 0; i < a_step.InteractiveObjects.Count; i++)
            {
                ChangeStateButtons(a_step.InteractiveObjects[i], true);
            }

            // The old trigger is disabled and its stored listener removed. Only Button [0] and
            // delegates[0] are touched, mirroring what SetNextStepTrigger attached.
            if (a_previousStep != null && a_previousStep.NextStepTrigger != null)
            {
                ChangeStateButtons(a_previousStep.NextStepTrigger, false);

                Button[] a_triggerButton = a_previousStep.NextStepTrigger.GetComponentsInChildren<Button>(true);
                if (a_triggerButton.Length != 0 && _prevDelegate != null)
                {
                    a_triggerButton[0].onClick.RemoveListener(_prevDelegate);
                }

                EventTrigger[] a_triggerEvent = a_previousStep.NextStepTrigger.GetComponentsInChildren<EventTrigger>(true);
                if (a_triggerEvent.Length != 0 && _prevDelegateTrigger != null)
                {
                    a_triggerEvent[0].delegates[0].callback.RemoveListener(_prevDelegateTrigger);
                }
            }

            if (a_step.NextStepTrigger != null)
            {
                // The trigger is enabled before the listener is attached, so the player can click
                // it in this step.
                ChangeStateButtons(a_step.NextStepTrigger, true);

                SetNextStepTrigger(a_step.NextStepTrigger);
            }
        }

        // ReadStep runs before the increment, so its branches match the index of the step just
        // shown.
        ReadStep();

        CurrentStep++;

        // After the last step, the tutorial flag is cleared. Step 41 in ReadStep also clears it,
        // along with restoring the canvases.
        if (CurrentStep == Steps.Count)
        {
            GameplayManager.Instance.Player.IsPlayingTutorial = false;
        }
    }

    public void NextStep(BaseEventData eventData)
    {
        NextStep();
    }

    /// <summary>
    /// Advances only when the caller names the step that is about to be shown. For example, with
    /// CurrentStep 7, NextStep(7) moves on to 8, and a repeated NextStep(7) does nothing.
    /// </summary>
    public void NextStep(int nextStep)
    {
        if (nextStep == CurrentStep)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Runs game-side setup for the step index just shown. Most indices have no branch and do
    /// nothing.
    /// </summary>
    public void ReadStep()
    {
        // Step 0 prepares the tutorial state: full gauges, reactor out of service, galaxy view
        // unloaded and the solar system view opened. It then binds step targets that only exist at
        // runtime.
        if (CurrentStep == 0)
        {
            GameplayManager.Instance.Player.Fuel = 100;
            GameplayManager.Instance.SetGaugeValues(100, 100, 100);
            TechnologyItem a_reactor = GameplayManager.Instance.Player.SpaceShip.GetTechnology(TechnologyType.InterplanetaryReactor);
            a_reactor.SetOutOfService();
            View.Instance.GalaxyView.UnloadView();
            View.Instance.GalaxyView.gameObject.SetActive(false);
            View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView(() =>
            {
                // This runs after the view change, disabling every button on the three canvases
                // except ButtonsException. The popup's own button is re-enabled afterwards so the
                // tutorial can still be advanced.
                ChangeStateButtons(View.Instance.Canvas.transform, false);
                ChangeStateButtons(View.Instance.CanvasStars.transform, false);
                ChangeStateButtons(View.Instance.CanvasModal.transform, false);
                ui.PopupTutorial.GetComponentInChildren<Button>().enabled = true;
            });
            GameplayManager.Instance.ChangeFuel(-20, true);

            // Steps 5, 26, 30, 32 and 33 use the highlighted slot as both arrow target and
            // trigger, so clicking that slot advances the tutorial.
            Steps[5].Target = GameplayManager.Instance.Player.SpaceShip.GetTechnology(TechnologyType.InterplanetaryReactor).ParentSlot.transform;
            Steps[5].NextStepTrigger = Steps[5].Target;

            SlotItem a_firstSlotItem = GameplayManager.Instance.Player.SpaceShip.GetSlotItems()[0];
            Steps[9].Target = a_firstSlotItem.ParentSlot.transform;
            // This replaces element 0, so Steps[9] must already have at least one interactive
            // object in the inspector.
            Steps[9].InteractiveObjects[0] = a_firstSlotItem.transform;

            Steps[11].Target = GameplayManager.Instance.Player.SpaceShip.GetSlotItems()[1].transform;
            Steps[12].Target = GameplayManager.Instance.Player.SpaceShip.GetSlotItems()[2].transform;

            Steps[26].Target = GameplayManager.Instance.Player.SpaceShip.ui.ListEmptySlot[6].transform;
            Steps[26].NextStepTrigger = Steps[26].Target;

            Steps[30].Target = GameplayManager.Instance.Player.SpaceShip.GetTechnology(TechnologyType.Cryonics).ParentSlot.transform;
            Steps[30].NextStepTrigger = Steps[30].Target;

            Steps[32].Target = GameplayManager.Instance.Player.SpaceShip.ui.ListEmptySlot[3].transform;
            Steps[32].NextStepTrigger = Steps[32].Target;

            Steps[33].Target = GameplayManager.Instance.Player.SpaceShip.ui.ListEmptySlot[4].transform;
            Steps[33].NextStepTrigger = Steps[33].Target;
        }
        else if (CurrentStep == 1)
        {
            // Unlocks the buttons of the second spatial object in the solar system, index 1.
            ChangeStateButtons(SolarSystemView.Instance.ListSpatialObjects[1].transform, true);
        }
        else if (CurrentStep == 8)
        {
            ui.TooltipTutorial.Hide();
        }
        else if (CurrentStep == 10)
        {
            ChangeStateButtons(GameplayManager.Instance.Player.SpaceShip.transform, false);
        }
        else if (CurrentStep == 15)
        {
            SolarSystemView.Instance.ListSpatialObjects[1].Select();
            ChangeStateButtons(SolarSystemView.Instance.ListSpatialObjects[1].transform, true);
        }
        else if (CurrentStep == 19)
        {
            View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(View.Instance.GalaxyView.ShowRedObjectiveTutorial);
        }
        else if (CurrentStep == 20)
        {
            View.Instance.GalaxyView.AnimateRedObjectiveTutorial();
        }
        else if (CurrentStep == 21)
        {
            View.Instance.SpaceStationView.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (CurrentStep == 22)
        {
            List<Result> a_results = new List<Result>();
            a_results.Add(new Result("learn", "cosmicFolder"));
            // The callback moves SpaceFolder to position 2 of the known technologies after the
            // popup closes. The targets below already point at TechnologyBar[2], the bar expected
            // to show it.
            AdventureView.Instance.ShowResultValues(a_results, () =>
            {
                GameplayManager.Instance.Player.ListKnownTechnologies.Remove(TechnologyType.SpaceFolder);
                GameplayManager.Instance.Player.ListKnownTechnologies.Insert(2, TechnologyType.SpaceFolder);
            });
            Steps[27].Target = View.Instance.PopupTechnology.ui.TechnologyBar[2].ui.ResourceQuantities[1].transform;
            Steps[34].Target = View.Instance.PopupTechnology.ui.TechnologyBar[2].ui.BuildButton.transform;
        }
        else if (CurrentStep == 28)
        {
            // Disables build and description on every technology bar while the popup is explained.
            TechnologyBar[] a_bars = View.Instance.PopupTechnology.ui.Panel.GetComponentsInChildren<TechnologyBar>();
            for (int i = 0; i < a_bars.Length; i++)
            {
                a_bars[i].ui.BuildButton.enabled = false;
                a_bars[i].ui.DescriptionButton.enabled = false;
            }
        }
        else if (CurrentStep == 31)
        {
            View.Instance.PopupTechnologyOptions.ui.RepareButton.enabled = true;
            View.Instance.PopupTechnologyOptions.ui.RepareButton.enabled = false;
        }
        else if (CurrentStep == 32)
        {
            ChangeStateButtons(GameplayManager.Instance.Player.SpaceShip.transform, false);
        }
        else if (CurrentStep == 35)
        {
            // Here only the SpaceFolder bar's build button is usable, and all description buttons
            // stay off.
            TechnologyBar[] a_bars = View.Instance.PopupTechnology.ui.Panel.GetComponentsInChildren<TechnologyBar>();
            for (int i = 0; i < a_bars.Length; i++)
            {
                if (a_bars[i].TechnologyType != TechnologyType.SpaceFolder)
                {
                    a_bars[i].ui.BuildButton.enabled = false;
                }
                else
                {
                    a_bars[i].ui.BuildButton.enabled = true;
                }
                a_bars[i].ui.DescriptionButton.enabled = false;
            }
        }
        else if (CurrentStep == 37)
        {
            // CurrentView is set before the galaxy view change starts from the ship view. Stars
            // are disabled while galaxy input is enabled.
            View.Instance.CurrentView = View.Instance.SpaceShipView.transform;
            View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(View.Instance.GalaxyView.ShowRangeIcon);
            ChangeStateButtons(View.Instance.GalaxyStars, false);
            ChangeStateButtons(View.Instance.GalaxyInput, true);
        }
        else if (CurrentStep == 39)
        {
            // Children 1 and 2 are opened, not child 0.
            Transform a_firstStar = View.Instance.GalaxyStars.GetChild(1);
            Transform a_secondStar = View.Instance.GalaxyStars.GetChild(2);
            ChangeStateButtons(a_firstStar, true);
            ChangeStateButtons(a_secondStar, true);
        }
        else if (CurrentStep == 41)
        {
            // Ends the tutorial: hides this view, clears the flag and re-enables all three
            // canvases, still skipping ButtonsException.
            gameObject.SetActive(false);
            GameplayManager.Instance.Player.IsPlayingTutorial = false;
            ChangeStateButtons(View.Instance.Canvas.transform, true);
            ChangeStateButtons(View.Instance.CanvasStars.transform, true);
            ChangeStateButtons(View.Instance.CanvasModal.transform, true);
        }
    }

    /// <summary>
    /// Switches every Button, including inactive children, except ButtonsException. EventTrigger
    /// persistent listeners are set to RuntimeOnly or Off; EventTriggers ignore ButtonsException.
    /// Listeners added by code, like _prevDelegateTrigger, are not persistent and are unaffected.
    /// </summary>
    private void ChangeStateButtons(Transform parent, bool enabled)
    {
        Button[] a_buttons = parent.GetComponentsInChildren<Button>(true);
        for (int i = 0; i < a_buttons.Length; i++)
        {
            if (!ui.ButtonsException.Contains(a_buttons[i]))
            {
                a_buttons[i].enabled = enabled;
            }
        }

        EventTrigger[] a_triggers = parent.GetComponentsInChildren<EventTrigger>(true);
        for (int i = 0; i < a_triggers.Length; i++)
        {
            for (int j = 0; j < a_triggers[i].delegates.Count; j++)
            {
                for (int k = 0; k < a_triggers[i].delegates[j].callback.GetPersistentEventCount(); k++)
                {
                    if (enabled)
                    {
                        a_triggers[i].delegates[j].callback.SetPersistentListenerState(k, UnityEventCallState.RuntimeOnly);
                    }
                    else
                    {
                        a_triggers[i].delegates[j].callback.SetPersistentListenerState(k, UnityEventCallState.Off);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads Steps[CurrentStep], so it must run before NextStep increments the counter. Delegates
    /// are stored in fields so the next step can remove them. An EventTrigger with no entries makes
    /// delegates[0] throw.
    /// </summary>
    private void SetNextStepTrigger(Transform nextStepTrigger)
    {
        Button[] a_buttons = nextStepTrigger.GetComponentsInChildren<Button>(true);
        if (a_buttons.Length != 0)
        {
            if (Steps[CurrentStep].AfterChangeView)
            {
                _prevDelegate = () => NextStepAfterChangeView();
            }
            else
            {
                _prevDelegate = () => NextStep();
            }
            a_buttons[0].onClick.AddListener(_prevDelegate);
        }

        EventTrigger[] a_triggers = nextStepTrigger.GetComponentsInChildren<EventTrigger>(true);
        if (a_triggers.Length != 0)
        {
            if (Steps[CurrentStep].AfterChangeView)
            {
                _prevDelegateTrigger = (BaseEventData eventData) => NextStepAfterChangeView(eventData);
            }
            else
            {
                _prevDelegateTrigger = (BaseEventData eventData) => NextStep(eventData);
            }
            a_triggers[0].delegates[0].callback.AddListener(_prevDelegateTrigger);
        }
    }
}
