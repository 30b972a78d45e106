/*
 * Scenes.Start gives the engine the build-settings scene list, a builder callback and the prefab
 * source, then loads scene 0 and runs one frame; after that, each scene load calls SceneBuilder,
 * which runs the matching entry of _builders and closes it with Build.End. The builders create
 * root objects, add components, and wire buttons to methods named by string on a target component,
 * giving the game's scripts the fields they read. MainMenu builds the managers, the view with its
 * modal canvas, the menu and its popups; Options builds the options popup, and Intro builds the
 * desktop intro or only the mobile video object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build settings, built when the game loads them (Constant.cs names them).
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Puts the DebugMode object in the game scene, as a development build's scene holds it.
    /// </summary>
    public static bool WithDebugMode;

    /// <summary>
    /// Keys must match the names in Engine.BuildScenes exactly; a loaded name that is missing here
    /// throws KeyNotFoundException from SceneBuilder.
    /// </summary>
    private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>
    {
        { "1_SplashScreen", SplashScreen },
        { "2_MainMenu", MainMenu },
        { "3_Intro", Intro },
        { "5_GameChoice", () => Build.Add<GameChoice>(Build.Root("GameChoice")) },
        { "5_LoadingScene", () => Build.Add<LoadingScene>(Build.Root("LoadingScene")) },
        { "6_GameScene", GameScene },
    };

    public static void Start()
    {
        // The list order gives the build indices, so index 0 is the splash screen that
        // LoadLevel(0) below loads.
        Engine.BuildScenes = new List<string> { "1_SplashScreen", "2_MainMenu", "3_Intro", "5_GameChoice", "5_LoadingScene", "6_GameScene" };
        Engine.SceneBuilder = name =>
        {
            _builders[name]();
            // Runs after every builder, so each scene is closed the same way whatever its builder
            // added.
            Build.End();
        };
        Engine.PrefabProvider = Prefabs.Get;
        Application.LoadLevel(0);
        // One frame runs at once, so the splash scene exists before the first command is read.
        Engine.Frame();
    }

    private static void SplashScreen()
    {
        SplashScreen splash = Build.Add<SplashScreen>(Build.Root("SplashScreen"));
        splash.canSkip = true;
        splash.Animator = Build.Add<Animator>(splash.gameObject);
        // One second into FadeSplashScreen_In, ShowMainMenu is called on the splash, standing in
        // for an animation event.
        AnimationEvents.On(splash, "FadeSplashScreen_In", 1f, splash, "ShowMainMenu");
    }

    private static void MainMenu()
    {
        // The managers, audio and data objects are created before the menu, so they already exist
        // when the menu's components start.
        Build.Add<GameplayManager>(Build.Root("GameplayManager"));
        GameObject audio = Build.Root("Audio");
        Build.Add<AudioSource>(audio);
        Build.Add<AudioSource>(audio);
        Build.Add<Audio>(audio);
        Build.Add<Data>(Build.Root("Data"));
        Build.Add<SteamManager>(Build.Root("SteamManager"));
        // SaveManager's Start gives MainMenu.Start the save file's path, for Continue.
        Managers(typeof(PopupManager), typeof(AnalyticsManager), typeof(AchievementManager), typeof(BundleIdentificator),
            typeof(Android_GooglePlayGamesManager), typeof(IOS_GameCenterManager), typeof(SaveManager));

        View view = Build.Add<View>(Build.Root("View"), false);
        view.IsMainMenu = true;
        Modal(view);

        Canvas canvas = Build.Add<Canvas>(Build.Root("Canvas"));
        MainMenu menu = Build.Make<MainMenu>(canvas, "MainMenu");
        menu.TitleMusic = Resources.Load<AudioClip>("Music/TitleMusic");
        menu.ui = new MainMenu.UI();
        Build.Label(menu, "BuildNumber");
        menu.ui.BuildNumber = menu.transform.Find("BuildNumber").GetComponent<Text>();
        bool mobile = GameplayManager.IsMobile();
        // The PC and mobile fields share one button, so code reading either field finds the same
        // Continue control.
        menu.ui.ContinueButtonPC = Build.Button(menu, menu, "ContinueGame", "Continue");
        menu.ui.ContinueButtonMobile = menu.ui.ContinueButtonPC;
        Build.Buttons(menu, menu, "NewGame", "QuickGame");
        // On mobile the Options button opens the options panel instead of the options popup.
        Build.Button(menu, menu, mobile ? "ShowOptionsPanelMobile" : "ShowOptions", "Options");
        Build.Button(menu, menu, "ShowCredits", "Credits");
        Build.Button(menu, menu, "QuitGame", "Quit");
        // Gives one button per language, wired to SetEnglishLanguage, SetFrenchLanguage and so on.
        foreach (string language in new[] { "English", "French", "German", "Spanish", "Russian" })
        {
            Build.Button(menu, menu, "Set" + language + "Language", language);
        }
        Build.Buttons(menu, menu, "ShowFacebook", "ShowTwitter", "RateTheGame", "ShowForum", "ShowMoreGames", "ShowSoundtrack");
        // Exactly one leaderboard button: the iOS one on iPhone, the Android one on other mobile
        // platforms, and the Steam one otherwise.
        Build.Button(menu, menu, Application.platform == RuntimePlatform.IPhonePlayer ? "ShowIOSLeaderboard" : mobile ? "ShowAndroidLeaderboard" : "ShowSteamLeaderboard");

        PopupOptions options = Options(canvas);
        menu.ui.PopupOptions = options;
        // The trailing false builds the panel inactive, as it is for every popup here, so it only
        // shows when opened.
        menu.ui.OptionsPanel = Build.Make<Popup>(canvas, "OptionsPanel", false);
        Build.Buttons(menu.ui.OptionsPanel, menu, "ShowOptions", "ShowCredits", "HideOptionsPanelMobile");

        PopupNewGame newGame = Build.Make<PopupNewGame>(canvas, "PopupNewGame", false);
        Popup(newGame);
        // Both buttons call ChangeDifficulty, one with -1 and one with 1, under the labels Easy
        // and Normal.
        Build.Button(newGame, newGame, "ChangeDifficulty:-1", "Easy");
        Build.Button(newGame, newGame, "ChangeDifficulty:1", "Normal");
        Build.Button(newGame, newGame, "ToggleTutorial", "Tutorial");
        Build.Button(newGame, newGame, "ToggleCemetry", "Cemetery");
        Build.Button(newGame, newGame, "Cancel");
        // Wire adds the menu's NewGameImmediate to the Play button's click list, next to the
        // popup's own Apply.
        Build.Wire(Build.Button(newGame, newGame, "Apply", "Play").onClick, menu, "NewGameImmediate");
        menu.ui.PopupNewGame = newGame;
        menu.ui.PopupConfirmAction = Confirm(canvas);
        menu.ui.PopupCredits = Build.Make<Popup>(canvas, "PopupCredits", false);
        // Popup returns the Description label, which the credits popup uses to hold its text.
        Popup(menu.ui.PopupCredits).text = "Credits";
        Build.Button(menu.ui.PopupCredits, menu.ui.PopupCredits, "Hide", "Close");
        menu.ui.FadeToBlack = Fade(canvas);
    }

    /// <summary>
    /// The root of the scene's managers, a component each.
    /// </summary>
    private static GameObject Managers(params Type[] types)
    {
        // All given managers go on one root object named Managers, one component per type, in the
        // order given.
        GameObject managers = Build.Root("Managers");
        foreach (Type type in types)
        {
            Build.Add(managers, type);
        }
        return managers;
    }

    /// <summary>
    /// The modal panel holds one fixed child; modal popups become its children while newest.
    /// </summary>
    private static void Modal(View view)
    {
        // Modal popups get a canvas of their own, separate from the menu's canvas.
        Canvas modal = Build.Add<Canvas>(Build.Root("CanvasModal"));
        view.CanvasModal = modal;
        view.ModalPanelPopup = Build.Make<Panel>(modal, "ModalPanelPopup");
        Build.Make<Image>(view.ModalPanelPopup, "Background");
        // The cameras' Animator is placed on the View object itself.
        view.AnimatorCameras = Build.Add<Animator>(view.gameObject);
    }

    /// <summary>
    /// Every popup gets an Animator, is marked modal, and gets a Description label; the label is
    /// returned so callers can set its text.
    /// </summary>
    private static Text Popup(Popup popup)
    {
        Build.Add<Animator>(popup.gameObject);
        popup.IsModal = true;
        return popup.Description = Build.Label(popup, "Description");
    }

    private static PopupConfirm Confirm(Component parent)
    {
        PopupConfirm confirm = Build.Make<PopupConfirm>(parent, "PopupConfirm", false);
        Popup(confirm);
        Build.Button(confirm, confirm, "Confirm", "Yes");
        Build.Button(confirm, confirm, "Cancel", "No");
        return confirm;
    }

    private static FadeToBlack Fade(Component parent)
    {
        // The Image is added before FadeToBlack, so the fade object holds both.
        GameObject fade = Build.Child(parent, "FadeToBlack");
        Build.Add<Image>(fade);
        return Build.Add<FadeToBlack>(fade);
    }

    private static PopupOptions Options(Component parent)
    {
        PopupOptions options = Build.Make<PopupOptions>(parent, "PopupOptions", false);
        Popup(options);
        options.ui = new PopupOptions.UI();
        options.ui.MusicSlider = Build.Make<Slider>(options, "MusicVolume");
        options.ui.SoundSlider = Build.Make<Slider>(options, "SoundVolume");
        // Persistent listeners, so moving a slider calls SetMusicVolume or SetSoundVolume with the
        // new value.
        options.ui.MusicSlider.onValueChanged.AddPersistentListener(options.SetMusicVolume);
        options.ui.SoundSlider.onValueChanged.AddPersistentListener(options.SetSoundVolume);
        // The button's "Value" child label shows the current setting; the button steps it with 1,
        // and the matching Previous button below steps it with -1.
        options.ui.LanguageText = Build.Label(Build.Button(options, options, "ChangeLanguage:1", "Language"), "Value");
        options.ui.QualityText = Build.Label(Build.Button(options, options, "ChangeQuality:1", "Quality"), "Value");
        options.ui.ResolutionText = Build.Label(Build.Button(options, options, "ChangeResolution:1", "Resolution"), "Value");
        // The labels hold what the scene starts with: the quality a start has and the resolution.
        options.ui.QualityText.text = options.Qualities[0];
        // For a 1920 by 1080 screen this reads "1920 x 1080".
        options.ui.ResolutionText.text = Screen.width + " x " + Screen.height;
        Build.Button(options, options, "ChangeLanguage:-1", "PreviousLanguage");
        Build.Button(options, options, "ChangeQuality:-1", "PreviousQuality");
        Build.Button(options, options, "ChangeResolution:-1", "PreviousResolution");
        // These Images sit on the toggle buttons' own objects and are kept in ui as the buttons'
        // indicators.
        options.ui.ButtonMusic = Build.Add<Image>(Build.Button(options, options, "ToggleMusic", "Music").gameObject);
        options.ui.ButtonSound = Build.Add<Image>(Build.Button(options, options, "ToggleSound", "Sound").gameObject);
        options.ui.FullScreenChek = Build.Add<Image>(Build.Button(options, options, "ToggleFullScreen", "FullScreen").gameObject);
        options.ui.SkipTravelAnimationCheck = Build.Add<Image>(Build.Button(options, options, "ToggleSkipTravelAnimation", "SkipTravel").gameObject);
        // Apply's click list also starts the coroutine that applies resolution and quality, by name.
        options.screenCleaner = Build.Child(parent, "ScreenCleaner", false);
        Button apply = Build.Button(options, options, "Apply");
        apply.onClick.AddPersistentListener<string>(routine => options.StartCoroutine(routine), "coChangeResolution");
        // Hide is wired after the coroutine listener, so Apply starts the change and then closes
        // the popup.
        Build.Wire(apply.onClick, options, "Hide");
        Build.Wire(Build.Button(options, options, "Cancel").onClick, options, "Hide");
        return options;
    }

    private static void Intro()
    {
        // Mobile builds only the video object and none of the canvas below.
        if (GameplayManager.IsMobile())
        {
            Build.Add<IntroSceneVideoMobile>(Build.Root("IntroSceneVideoMobile"));
            return;
        }
        Canvas canvas = Build.Add<Canvas>(Build.Root("Canvas"));
        IntroSceneCanvas intro = Build.Make<IntroSceneCanvas>(canvas, "IntroSceneCanvas");
        intro.IntroMusic = Resources.Load<AudioClip>("Music/IntroMusic");
        intro.ui = new IntroSceneCanvas.UI();
        intro.ui.ToolTip = Build.Child(intro, "ToolTip").transform;
        IntroTooltip tooltip = Build.Add<IntroTooltip>(intro.ui.ToolTip.gameObject);
        intro.ui.Text = Build.Label(intro.ui.ToolTip, "Text");
        intro.ui.Animator = Build.Add<Animator>(intro.ui.ToolTip.gameObject);
        intro.ui.AnimatorZoomOut = Build.Add<Animator>(intro.gameObject);
        Build.Button(intro.ui.ToolTip, intro, "NextMessage", "Next");
        Build.Button(intro, intro, "SkipIntroScene", "Skip");
        // Half a second into the tooltip's Show, the tooltip reads its next message; one second
        // into ZoomOut, the intro loads the game choice scene.
        AnimationEvents.On(intro.ui.Animator, "Show", 0.5f, tooltip, "ReadNextMessage");
        AnimationEvents.On(intro.ui.AnimatorZoomOut, "ZoomOut", 1f, intro, "LoadGameChoice");

        // The intro film of the desktop build, with its subtitles; a click skips it.
        IntroSceneVideo video = Build.Make<IntroSceneVideo>(canvas, "IntroSceneVideo", false);
        // The subtitle label sits under the film object, which is built inactive.
        video._text = Build.Label(video, "Subtitle");
    }
}
