/*
 * Runs the adventure popups: it picks a random adventure and shows either its choices or, for a
 * trip report, its text directly. It then applies the chosen choice's results to the player and
 * lists them as bars in a result popup. Control flows LoadAdventure, then ChooseAction from the
 * choice popup, then ShowResultValues, then HideResultValues; a trip report skips the choice step
 * and uses choice 0. ApplyAction changes player state and writes a display name into each Result
 * before the drawing loop reads it. Fields carry state across these calls: the chosen index, a
 * warp flag, a one-shot close callback and a guard that makes closing run once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Model.SolarSystem;

public class AdventureView : MonoBehaviour
{
    #region Properties

    #endregion

    #region Fields

    /// <summary>
    /// Set to the most recently enabled instance in OnEnable; other code reaches the view through
    /// it.
    /// </summary>
    public static AdventureView Instance;

    /// <summary>
    /// Adventure last picked by LoadAdventure; ChooseAction and the parameterless ShowResultValues
    /// index its ListChoices.
    /// </summary>
    private Adventure _adventure;
    /// <summary>
    /// Index into _adventure.ListChoices; LoadAdventure sets it to 0 for trip reports and
    /// ChooseAction sets it otherwise.
    /// </summary>
    private int _choiceId = 0;
    /// <summary>
    /// Set by ApplyAction when a result is a warp, and cleared by HideResultValues after it
    /// switches to the galaxy view.
    /// </summary>
    private bool _warp = false;
    /// <summary>
    /// Guard so HideResultValues does its closing work once; LoadAdventure and ShowResultValues
    /// reset it to false before a new display.
    /// </summary>
    private bool _hideResultValues = false;
    /// <summary>
    /// One-shot callback that HideResultValues runs in place of the default return to the solar
    /// system, then clears; on a warp it is neither run nor cleared.
    /// </summary>
    private Action _methodAfterClose = null;
    [Serializable] public class UI
    {
        public PopupAdventure PopupAdventure;
        public PopupAdventure PopupResultText;
        public Popup PopupResultValues;

        public Text PopupResultTextText;
        public RectTransform PopupResultValuePanel;
    }
    public UI ui;

    #endregion

    #region Methods

    public void OnEnable()
    {
        Instance = this;
    }

    public void LoadView()
    {
        LoadAdventure();
    }

    /// <summary>
    /// Resets the close guard before showing anything. Trip reports skip the choice popup, so
    /// choice 0 is fixed and the result text popup opens at once; the later parameterless
    /// ShowResultValues then reads ListChoices[0].
    /// </summary>
    public void LoadAdventure()
    {
        _hideResultValues = false;
        _adventure = AdventureReader.ReadRandAdventure();
        if (_adventure.Type == AdventureType.TripReport)
        {
            _choiceId = 0;
            ui.PopupResultTextText.text = _adventure.Text;
            ui.PopupResultText.Show(_adventure);
        }
        else
        {
            ui.PopupAdventure.Show(_adventure);
        }

        // Only log 20 unlocks this achievement.
        if ((_adventure.Type == AdventureType.Log) && (_adventure.Id == 20))
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.ReadLog20);
        }
    }
    
    /// <summary>
    /// Keys 'equipment' and 'resource' check the player for ConditionValue; any other key passes,
    /// so a choice without a recognised condition is always available.
    /// </summary>
    public bool CheckCondition(Choice choice)
    {
        bool result = false;

        switch (choice.ConditionKey)
        {
            case ("equipment"):
                result = GameplayManager.Instance.Player.HasWorkingTechnology(choice.ConditionValue);
                break;
            case ("resource"):
                result = GameplayManager.Instance.Player.HasResource(choice.ConditionValue);
                break;
            default:
                result = true;
                break;
        }

        return result;
    }

    /// <summary>
    /// Hides the choice popup and runs the same closing path as the result popup, so leaving
    /// without choosing still triggers the after-close step, unless that step already ran since the
    /// guard was last reset.
    /// </summary>
    public void CloseAdventure()
    {
        ui.PopupAdventure.Hide();
        HideResultValues();
    }

    /// <summary>
    /// Records the choice for the later parameterless ShowResultValues and swaps the choice popup
    /// for the result text popup; choiceId must be a valid index into ListChoices.
    /// </summary>
    public void ChooseAction(int choiceId)
    {
        _choiceId = choiceId;
        ui.PopupResultText.Show();
        ui.PopupResultTextText.text = _adventure.ListChoices[_choiceId].ResultText;

        ui.PopupAdventure.Hide();
    }
    
    /// <summary>
    /// Applies and displays the results of the stored choice, then closes the text popup.
    /// </summary>
    public void ShowResultValues()
    {
        Choice choice = _adventure.ListChoices[_choiceId];
        ShowResultValues(choice.ListResults);

        ui.PopupResultText.Hide();
    }

    /// <summary>
    /// Stores the callback that HideResultValues runs when this popup closes, so other callers can
    /// reuse the result display without the default return to the solar system.
    /// </summary>
    public void ShowResultValues(List<Result> listResult, Action methodAfterClose)
    {
        _methodAfterClose = methodAfterClose;
        ShowResultValues(listResult);
    }

    /// <summary>
    /// Applies each result to the player, then builds one bar per displayable result under
    /// PopupResultValuePanel and opens the popup with a reward or omega sound.
    /// </summary>
    public void ShowResultValues(List<Result> listResult)
    {
        _hideResultValues = false;

        // An empty list skips ApplyAction and closes immediately, so the after-close step still
        // runs.
        if (listResult.Count == 0)
        {
            HideResultValues();
            return;
        }

        // Must run before the loop: it fills each ResultName the loop reads and may lengthen the
        // list, since a destroy result is followed by the extra results DestroyTechnology returns.
        ApplyAction(ref listResult);

        // playOmega picks the sound once after the loop; nbResultValueBar counts drawn bars so a
        // list with nothing drawable closes instead of opening an empty popup.
        bool playOmega = false;
        int nbResultValueBar = 0;

        for (int i = 0; i < listResult.Count; i++)
        {
            bool draw = true;

            Result result = listResult[i];
            string header = string.Empty;
            string text = string.Empty;
            Sprite icon = null;
            // -1 means no amount to show; only get and lose set a step.
            int step = -1;
            bool destroyed = false;

            switch (result.Action)
            {
                case ("get"):

                    // An empty ResultName from ApplyAction means no bar is drawn; break, learn,
                    // lose and destroy follow the same rule.
                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                    }
                    else
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("gainResources");
                        // ResultName holds a resource name and an amount separated by ';'. For
                        // example, 'X;5' gives the type looked up from 'X' and step 5. A missing
                        // or non-numeric second part throws.
                        string[] values = result.ResultName.Split(';');
                        Assets.Code.Model.ResourceType resourceType = GameplayManager.Instance.Player.GetResourceType(values[0]);
                        Resource resource = Data.Instance.Resources.Find(r => r.Type == resourceType);
                        text = LanguageDictionary.Instance.GetResourceName(resourceType.ToString());
                        step = int.Parse(values[1]);
                        icon = resource.Icon;
                        // An omega gain anywhere in the list switches the final sound and unlocks
                        // the achievement.
                        if (resource.Type == Assets.Code.Model.ResourceType.Omega)
                        {
                            playOmega = true;
                        }
                    }
                    break;

                case ("break"):

                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                    }
                    else
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("equipmentBroken");
                        TechnologyType technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
                        text = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);
                        icon = technology.Icon;

                        destroyed = true;
                    }
                    break;

                case ("learn"):

                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                    }
                    else if (result.Key == "word")
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("learnWord");
                        text = result.ResultName;
                        icon = RenderingReference.Instance.RenderingData.WordIcon;
                    }
                    else
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("technologyLearned");
                        text = LanguageDictionary.Instance.GetTechnologyName(result.ResultName);
                        TechnologyType technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        icon = Data.Instance.Technologies.Find(t => t.Type == technologyType).Icon;
                    }
                    break;

                case ("hit"):

                    // Hit has no empty check, so a bar is always drawn. The key picks header and
                    // icon, and a type other than fuel, oxygen or hull leaves them empty and null.
                    // The text is the ResultName from HitSpaceShipResource.
                    SpaceShipResourceType spaceShipResourceType = GameplayManager.Instance.Player.GetSpaceShipResourceType(result.Key);
                    switch (spaceShipResourceType)
                    {
                        case (SpaceShipResourceType.Fuel):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("lostFuel");
                            icon = RenderingReference.Instance.RenderingData.LostFuelIcon;
                            break;
                        case (SpaceShipResourceType.Oxygen):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("lostVital");
                            icon = RenderingReference.Instance.RenderingData.LostOxygenIcon;
                            break;
                        case (SpaceShipResourceType.Hull):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("lostHull");
                            icon = RenderingReference.Instance.RenderingData.LostHullIcon;
                            break;
                    }
                    text = result.ResultName;
                    break;

                case ("lose"):

                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                    }
                    else
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("lostResources");
                        string[] values = result.ResultName.Split(';');
                        Assets.Code.Model.ResourceType resourceType = GameplayManager.Instance.Player.GetResourceType(values[0]);
                        Resource resource = Data.Instance.Resources.Find(r => r.Type == resourceType);
                        text = LanguageDictionary.Instance.GetResourceName(resourceType.ToString());
                        step = int.Parse(values[1]);
                        icon = resource.Icon;
                    }
                    break;

                case ("heal"):

                    spaceShipResourceType = GameplayManager.Instance.Player.GetSpaceShipResourceType(result.Key);
                    switch (spaceShipResourceType)
                    {
                        case (SpaceShipResourceType.Fuel):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("gainFuel");
                            icon = RenderingReference.Instance.RenderingData.GainFuelIcon;
                            break;
                        case (SpaceShipResourceType.Oxygen):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("gainVital");
                            icon = RenderingReference.Instance.RenderingData.GainOxygenIcon;
                            break;
                        case (SpaceShipResourceType.Hull):
                            header = LanguageDictionary.Instance.GetInterfaceDesc("gainHull");
                            icon = RenderingReference.Instance.RenderingData.GainHullIcon;
                            break;
                    }
                    // Unlike hit, the text shown is the raw Value, not the ResultName returned by
                    // HealSpaceShipResource.
                    text = result.Value;
                    break;

                case ("destroy"):

                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                        break;
                    }
                    header = LanguageDictionary.Instance.GetInterfaceDesc("equipmentDestroyed");
                    TechnologyType destroyedType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                    Technology destroyedTechnology = Data.Instance.Technologies.Find(t => t.Type == destroyedType);
                    text = LanguageDictionary.Instance.GetTechnologyName(destroyedTechnology.abbreviation);
                    icon = destroyedTechnology.Icon;

                    destroyed = true;

                    // The achievement needs a real technology type; a lookup giving None still
                    // draws the bar.
                    if (destroyedType != TechnologyType.None)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.EquipmentDestroyed);
                    }

                    break;

                case ("forget"):

                    // Forgetting a word sets nothing but leaves draw true, so a bar with empty
                    // texts and a null icon is still added; 'all' uses a single summary bar.
                    if (result.Key == "word")
                    {
                        // Do nothing
                    }
                    else if (string.IsNullOrEmpty(result.ResultName))
                    {
                        draw = false;
                    }
                    else if (result.ResultName == "all")
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("technologyLostAll");
                        text = string.Empty;
                        icon = RenderingReference.Instance.RenderingData.ForgetAllIcon;
                    }
                    else
                    {
                        header = LanguageDictionary.Instance.GetInterfaceDesc("technologyLost");
                        TechnologyType technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
                        text = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);
                        icon = technology.Icon;
                    }
                    break;

                // Warp draws a bar without checking ResultName; the view change itself happens
                // later in HideResultValues through _warp.
                case ("warp"):

                    header = LanguageDictionary.Instance.GetInterfaceDesc("warped");
                    text = string.Empty;
                    icon = RenderingReference.Instance.RenderingData.WarpedIcon;
                    break;
            }

            if (draw == true)
            {
                nbResultValueBar++;
                // Each bar is a new prefab instance parented under the panel with its scale reset
                // to one; HideResultValues destroys them.
                Transform tr = Instantiate(RenderingReference.Instance.RenderingData.PrefabAdventureResultValueBar.Reference, Vector3.zero, Quaternion.identity) as Transform;
                tr.SetParent(ui.PopupResultValuePanel);
                tr.position = Vector3.zero;
                tr.localScale = Vector3.one;
                AdventureResultValueBar resultValueBar = tr.GetComponent<AdventureResultValueBar>();
                resultValueBar.Init(header, text, icon, step, destroyed);
            }
        }

        // Every result was skipped, so close right away instead of showing an empty popup.
        if (nbResultValueBar == 0)
        {
            HideResultValues();
            return;
        }

        if (playOmega)
        {
            SoundReference.Instance.PlayOmega();
            AchievementManager.Instance.UnlockAchievement(AchievementType.GetOmega);
        }
        else
        {
            SoundReference.Instance.PlayReward();
        }

        ui.PopupResultValues.Show();
    }

    /// <summary>
    /// Shared closing path for both popups. The early return makes repeated calls do nothing until
    /// a new display resets the flag.
    /// </summary>
    public void HideResultValues()
    {
        if (_hideResultValues)
        {
            return;
        }

        _hideResultValues = true;
        View.Instance.ModalPanelPopup.Hide();
        View.Instance.AnimatorCameras.Play("Camera_ModalHide");
        ui.PopupResultValues.Hide();
        // The child count is read once before the loop, and each pass takes child 0 rather than
        // child i.
        int nbResult = ui.PopupResultValuePanel.childCount;
        for (int i = 0; i < nbResult; i++)
        {
            AdventureResultValueBar resultValueBar = ui.PopupResultValuePanel.GetChild(0).GetComponent<AdventureResultValueBar>();
            resultValueBar.Destroy();
        }
        // The after-close step goes in this order: a pending warp, else the stored callback, else
        // show ranges, switch to the solar system view and save.
        if (_warp)
        {
            View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
            GalaxyView.Instance.WarpToStarStart(GameplayManager.Instance.Player.CurrentStar);
            _warp = false;
        }
        else
        {
            if (_methodAfterClose != null)
            {
                _methodAfterClose.Invoke();
                _methodAfterClose = null;
            }
            else
            {
                GalaxyView.Instance.ShowRanges();
                // With no DebugMode object the solar system view is always shown.
                if ((DebugMode.Instance == null) || (DebugMode.Instance.ShowSolarSystemAfterAdventure))
                {
                    View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
                    SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
                }
                SaveManager.Instance.SaveGame();
            }
        }
    }
    
    /// <summary>
    /// Applies each result to the player in list order and stores the display name each Player
    /// method returns in ResultName. It changes the Result objects themselves, and the rebuilt list
    /// replaces the caller's list through ref.
    /// </summary>
    public void ApplyAction(ref List<Result> listResult)
    {
        List<Result> newResult = new List<Result>();
        int index = 0;

        foreach (Result result in listResult)
        {
            // Added before its switch so the extra results from destroy land right after it.
            newResult.Add(result);
            switch (result.Action)
            {
                case ("get"):
                    result.ResultName = GameplayManager.Instance.Player.GetResource(result.Key, int.Parse(result.Value), null);
                    break;
                case ("break"):
                    result.ResultName = GameplayManager.Instance.Player.BreakTechnology(result.Key);
                    break;
                case ("learn"):
                    result.ResultName = GameplayManager.Instance.Player.Learn(result.Key, result.Value);
                    break;
                case ("hit"):
                    result.ResultName = GameplayManager.Instance.Player.HitSpaceShipResource(result.Key, int.Parse(result.Value));
                    break;
                case ("lose"):
                    result.ResultName = GameplayManager.Instance.Player.LoseResource(result.Key, result.Value);
                    break;
                case ("heal"):
                    result.ResultName = GameplayManager.Instance.Player.HealSpaceShipResource(result.Key, int.Parse(result.Value));
                    break;
                case ("destroy"):

                    string technologyName = result.Key;
                    // DestroyTechnology may rewrite technologyName through ref, and that value
                    // becomes ResultName. The extra results it returns are appended but not run
                    // through this switch, since the loop iterates the original list.
                    newResult.AddRange(GameplayManager.Instance.Player.DestroyTechnology(ref technologyName));
                    result.ResultName = technologyName;


                    break;
                case ("forget"):

                    result.ResultName = GameplayManager.Instance.Player.ForgetTechnology(result.Key);
                    break;
                case ("warp"):

                    result.ResultName = GameplayManager.Instance.Player.Warp(result.Key, result.Value);
                    // The view change waits for HideResultValues, after the result popup closes.
                    _warp = true;
                    break;
            }

            index++;
        }

        listResult = newResult;
    }

    #endregion
}
