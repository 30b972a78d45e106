using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's popup and tooltip, its arrows, and the scene objects of its steps: the steps'
/// values ship in Resources/Inspector/TutorialView.json; a popup step goes on with the popup's
/// Next button unless it waits for the control named here, and the slots and cargo stacks are
/// set by TutorialView itself.
/// </summary>
public static partial class Scenes
{
    private static void Tutorial(TutorialView tutorial, View view)
    {
        tutorial.ui = new TutorialView.UI();
        tutorial.ui.PopupTutorial = Build.Make<Popup>(tutorial, "PopupTutorial", false);
        Popup(tutorial.ui.PopupTutorial);
        tutorial.ui.PopupTutorial.IsModal = false;
        Transform next = Build.Make<Button>(tutorial.ui.PopupTutorial, "Next").transform;
        Build.Label(next, "Text");
        tutorial.ui.TooltipTutorial = Build.Make<Popup>(tutorial, "TooltipTutorial", false);
        Popup(tutorial.ui.TooltipTutorial);
        tutorial.ui.TooltipTutorial.IsModal = false;
        tutorial.ui.Arrow1 = Build.Child(tutorial, "Arrow1", false).GetComponent<RectTransform>();
        tutorial.ui.Arrow2 = Build.Child(tutorial, "Arrow2", false).GetComponent<RectTransform>();
        // The pause menu and its options stay usable.
        tutorial.ui.ButtonsException = new List<Button>(view.MainView.ui.PausePanel.GetComponentsInChildren<Button>(true));
        tutorial.ui.ButtonsException.AddRange(view.MainView.ui.PopupOptions.GetComponentsInChildren<Button>(true));
        tutorial.ui.ButtonsException.Add(view.MainView.ui.PauseButton.GetComponent<Button>());

        Transform orbit = view.SolarSystemView.ui.PopupSpatialObject.transform.Find("Orbit");
        Transform popupOk = view.Popup.transform.Find("Ok");
        Transform repair = view.PopupTechnologyOptions.ui.RepareButton.transform;
        Transform spaceShip = view.SpaceShipButton.transform;
        foreach (TutorialView.TutorialStep step in tutorial.Steps)
        {
            if (step.ShowPopupTutorial)
            {
                step.NextStepTrigger = next;
            }
        }
        List<TutorialView.TutorialStep> steps = tutorial.Steps;
        steps[1].Target = steps[1].NextStepTrigger = view.SolarSystemView.ui.SpatialObjectsPlaceHolder[0].transform;
        steps[2].Target = steps[2].NextStepTrigger = orbit;
        steps[3].NextStepTrigger = popupOk;
        steps[4].Target = steps[4].NextStepTrigger = spaceShip;
        steps[6].Target = repair;
        steps[7].Target = steps[7].NextStepTrigger = repair;
        steps[8].NextStepTrigger = popupOk;
        steps[9].InteractiveObjects.Add(null);
        steps[14].Target = steps[14].NextStepTrigger = view.SolarSystemButton.transform;
        steps[15].Target = steps[15].NextStepTrigger = orbit;
        steps[20].NextStepTrigger = null;
        steps[22].Target = steps[22].NextStepTrigger = view.AdventureView.ui.PopupResultValues.transform.Find("Ok");
        steps[24].Target = steps[24].NextStepTrigger = spaceShip;
        steps[28].NextStepTrigger = view.PopupTechnology.transform.Find("Close");
        steps[31].Target = steps[31].NextStepTrigger = view.PopupTechnologyOptions.transform.Find("Close");
        steps[40].Target = steps[40].NextStepTrigger = view.GalaxyView.ui.PopupStar.TravelButtonPanel.Find("Travel");

        // The main buttons stay hidden in the tutorial until the step that needs one shows it; the
        // ship's button leaves again once the ship is open, until the tutorial comes back to it.
        MainView main = view.MainView;
        Animator galaxy = main.ui.GalaxyButtonAnimator, solarSystem = main.ui.SolarStemButtonAnimator, ship = main.ui.SpaceShipButtonAnimator;
        foreach ((int step, Animator animator, string state) in new[] { (4, ship, "Show"), (5, ship, "Hide"), (14, solarSystem, "Show"), (24, ship, "Show"), (37, galaxy, "Show") })
        {
            steps[step].Animator = animator;
            steps[step].AnimationName = state;
        }
        foreach ((Animator animator, string method) in new[] { (galaxy, "ChangeGalaxyButtonVisibility"), (solarSystem, "ChangeSolarSystemButtonVisibility"), (ship, "ChangeSpaceShipButtonVisibility") })
        {
            AnimationEvents.On(animator, "Show", 0f, main, method, argument: true);
            AnimationEvents.On(animator, "Hide", 0f, main, method, argument: false);
        }
    }
}
