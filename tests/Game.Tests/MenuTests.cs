/*
 * Starts the game on chosen platforms through the Game harness and checks the splash screen, main
 * menu, languages, options kept in PlayerPrefs, new and quick game confirmations, quitting,
 * outside links and services, modal popup stacking, view changes and tweeting a score. Results are
 * read from singletons, from engine state such as Engine.QuitRequested and
 * Application.loadedLevelName, and from what services print to the console. Game.Start with
 * keepData carries saved preferences into a second start. Process-wide settings a test changes,
 * such as the system language or Console.Out, are put back in finally blocks.
 */
using System;
using System.IO;
using Soomla.Profile;
using UnityEngine;
using Xunit;

/// <summary>
/// The splash screen, the main menu, its popups and the intro; the popup, view and language rules
/// and the platform services they rest on.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Both confirmation tests write an empty file at the save path first, which is enough to make
    /// this warning appear.
    /// </summary>
    private const string EraseSave = "A new game will erase your saved game.";

    [Fact]
    public void AKeySkipsTheSplashAndQuittingOnIOSFadesTheSplashOut()
    {
        Game.Start(RuntimePlatform.IPhonePlayer, seconds: 0);
        // On iOS a key press leaves the splash at once, and Quit then goes back to the fading
        // splash instead of asking the engine to quit.
        Game.Type("key Space");
        Assert.Equal("2_MainMenu", Application.loadedLevelName);

        Game.Type("press Quit", "press Yes", "wait 1");

        Assert.Equal("1_SplashScreen", Application.loadedLevelName);
        Assert.Equal("FadeSplashScreen_Out", UnityEngine.Object.FindObjectOfType<SplashScreen>().Animator.LastState);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void TheLanguageButtonsTranslateTheMenuAndTheChoiceIsKeptForTheNextStart()
    {
        Game.Start();
        // "(off)" means there is no save to continue. The French button translates the labels at
        // once.
        Assert.Contains("[Continue] (off)", Game.Screen);
        Game.Type("press French");
        Assert.Contains("[NewGame] Nouvelle partie", Game.Screen);

        Game.Start(keepData: true);

        Assert.Equal(Language.fr, GameplayManager.Instance.Parameters.Language);
        Assert.Contains("[NewGame] Nouvelle partie", Game.Screen);
    }

    [Fact]
    public void AFirstRunTakesTheSystemLanguageAndLoadReadsWhatSaveWrote()
    {
        SystemLanguage system = Engine.SystemLanguage;
        // German is set only for the first start. The finally block restores it even if Start
        // throws, so later tests keep the earlier language.
        Engine.SystemLanguage = SystemLanguage.German;
        try
        {
            Game.Start();
        }
        finally
        {
            Engine.SystemLanguage = system;
        }
        Parameters saved = GameplayManager.Instance.Parameters;
        Assert.Equal(Language.de, saved.Language);
        // Language is stored in PlayerPrefs as the enum's integer.
        Assert.Equal((int)Language.de, PlayerPrefs.GetInt("Language"));
        Assert.True(saved.IsPlayingTutorial);

        saved.Language = Language.es;
        saved.MusicVolume = 0.25f;
        saved.SoundState = false;
        saved.SkipTravelAnimation = false;
        saved.EasyGame = true;
        saved.CemeteryGates = true;
        saved.IsPlayingTutorial = false;
        // Every field is set away from the first-run values and then read by a fresh Parameters,
        // so one tuple compare proves that all seven fields round-trip.
        saved.Save();
        Parameters loaded = ScriptableObject.CreateInstance<Parameters>();
        loaded.Load();

        Assert.Equal((Language.es, 0.25f, false, false, true, true, false), (loaded.Language, loaded.MusicVolume, loaded.SoundState, loaded.SkipTravelAnimation, loaded.EasyGame, loaded.CemeteryGates, loaded.IsPlayingTutorial));
    }

    [Fact]
    public void OptionsApplyAtOnceApplySavesAndCancelRestores()
    {
        Game.QuickGame();
        Game.Type("press Pause", "press Options", "set MusicVolume 0.4", "set SoundVolume 0", "press Sound", "press Quality", "press Language", "press SkipTravel", "press Resolution");
        // Options take effect while the popup is open: the music source already plays at 0.4, and
        // the language and quality labels already show the next choices.
        Assert.Equal(0.4f, Audio.Instance.CurrentAudioSource.volume);
        Assert.Equal(0.1f, SoundReference.Instance.AudioSource.volume, 3);
        Assert.Contains("Value: русский", Game.Screen);
        Assert.Contains("Value: Высокое", Game.Screen);

        Game.Type("press Apply", "wait 0.5");
        // Apply writes the music volume, the language index and SkipTravelAnimation to
        // PlayerPrefs, and applies a resolution of 2560 by 1440 with quality level 1.
        Assert.Equal((0.4f, (int)Language.ru, 0), (PlayerPrefs.GetFloat("MusicVolume"), PlayerPrefs.GetInt("Language"), PlayerPrefs.GetInt("SkipTravelAnimation")));
        Assert.Equal((2560, 1440, 1), (Screen.width, Screen.height, QualitySettings.GetQualityLevel()));
        // Resetting the resolution keeps it from carrying into later tests.
        Screen.SetResolution(1920, 1080, true);

        Game.Type("press Options", "set MusicVolume 0.9", "press Music", "press Language", "press Cancel");
        Parameters parameters = GameplayManager.Instance.Parameters;
        // After Cancel, both the parameters and the audio source must be back at the applied
        // values: volume 0.4, music on and unmuted, Russian.
        Assert.Equal((0.4f, true, Language.ru), (parameters.MusicVolume, parameters.MusicState, parameters.Language));
        Assert.Equal((0.4f, false), (Audio.Instance.CurrentAudioSource.volume, Audio.Instance.CurrentAudioSource.mute));

        Game.Type("press Options", "press PreviousLanguage", "press PreviousLanguage", "press PreviousLanguage");
        // Three steps back from Russian land on Spanish.
        Assert.Contains("Value: Español", Game.Screen);
    }

    [Fact]
    public void NewGameConfirmsOverASaveThenItsPopupAndTheIntroLeadToANewGame()
    {
        Game.Start();
        File.WriteAllText(SaveManager.SaveFilePath, string.Empty);
        Game.Type("press NewGame");
        Assert.Contains(EraseSave, Game.Screen);

        // Toggling Easy, Tutorial and Cemetery and then pressing Cancel must leave the parameters
        // as they were.
        Game.Type("press Yes", "press Easy", "press Tutorial", "press Cemetery", "press Cancel");
        Parameters parameters = GameplayManager.Instance.Parameters;
        Assert.Equal((false, true, false), (parameters.EasyGame, parameters.IsPlayingTutorial, parameters.CemeteryGates));

        Game.Type("press NewGame", "press Yes", "press Easy", "press Play", "wait 1");
        // Play writes both toggles as 1, and the new player starts in the tutorial.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("EasyGameOpt"), PlayerPrefs.GetInt("IsPlayingTutorial")));
        Assert.True(GameplayManager.Instance.Player.IsPlayingTutorial);
        Assert.Equal("3_Intro", Application.loadedLevelName);
        Assert.Contains("You wake up in a small ship", Game.Screen);
        Game.Type("press Next", "wait 1");
        Assert.Contains("You remember a bright light", Game.Screen);

        // Skip goes straight from the intro to the game scene, with the player at the first star.
        Game.Type("press Skip", "wait 3");

        Assert.Equal("6_GameScene", Application.loadedLevelName);
        Assert.Same(GalaxyView.Instance.Stars[0], GameplayManager.Instance.Player.CurrentStar);
    }

    [Fact]
    public void QuickGameConfirmsOverASaveThenStartsANewGame()
    {
        Game.Start();
        File.WriteAllText(SaveManager.SaveFilePath, string.Empty);
        Game.Type("press QuickGame");
        Assert.Contains(EraseSave, Game.Screen);

        Game.Type("press Yes", "wait 3");

        Assert.Equal("6_GameScene", Application.loadedLevelName);
        // Answering Yes starts a new game rather than loading the save.
        Assert.False(GameplayManager.Instance.Player.IsLoadingGame);
        Assert.Same(GalaxyView.Instance.Stars[0], GameplayManager.Instance.Player.CurrentStar);
    }

    [Fact]
    public void QuitAsksFirstThenStopsTheMusicAndQuits()
    {
        Game.Start();
        // Escape opens the same quit question as the Quit button, and No closes it without
        // quitting.
        Game.Type("key Escape");
        Assert.Contains("Quit the game?", Game.Screen);
        Game.Type("press No");
        Assert.DoesNotContain("Quit the game?", Game.Screen);
        Assert.False(Engine.QuitRequested);

        Game.Type("press Quit", "press Yes");

        Assert.True(Engine.QuitRequested);
        Assert.True(GameplayManager.Instance.Parameters.IsQuitting);
        // Confirming on desktop asks the engine to quit, sets IsQuitting and clears the music
        // clip.
        Assert.Null(Audio.Instance.CurrentAudioSource.clip);
    }

    [Fact]
    public void CreditsAndLinksGoThroughSteamOrTheStoreAndMobileLeaderboardsSignInFirst()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Platform services print what they do, so Console.Out is captured and restored in
        // finally.
        Console.SetOut(output);
        try
        {
            Game.Start();
            Game.Type("press Credits");
            Assert.Contains("Credits\n[Close]", Game.Screen);
            Game.Type("press Close", "press RateTheGame", "press ShowFacebook");
            Game.Start(RuntimePlatform.Android);
            // On Android the first leaderboard press must not show achievements; only the second
            // press does.
            Game.Type("press RateTheGame", "press ShowAndroidLeaderboard");
            Assert.DoesNotContain("Social.ShowAchievementsUI", output.ToString());
            Game.Type("press ShowAndroidLeaderboard");
        }
        finally
        {
            Console.SetOut(console);
        }
        string printed = output.ToString();
        Assert.Contains("[Steam overlay] web page: http://store.steampowered.com/recommended/recommendgame/", printed);
        Assert.Contains("OpenURL https://www.facebook.com/", printed);
        Assert.Contains("OpenURL market://details?id=", printed);
        Assert.Contains("Social.ShowAchievementsUI", printed);
    }

    [Fact]
    public void ModalPopupsStackUnderTheModalPanelAndLeaveAfterTheHideDelay()
    {
        Game.Start();
        MainMenu.UI menu = MainMenu.Instance.ui;
        Transform modal = View.Instance.ModalPanelPopup.transform;
        // Escape over the open Options popup brings up the quit question. The question takes the
        // modal panel as its parent, and Options is moved out from under it.
        Game.Type("press Options", "key Escape");
        Assert.Same(modal, menu.PopupConfirmAction.transform.parent);
        Assert.NotSame(modal, menu.PopupOptions.transform.parent);

        Game.Type("press No");
        // After No the question stays active for the hide delay. After 0.2 it is gone, Options is
        // back under the panel, and the panel is still visible.
        Assert.True(menu.PopupConfirmAction.gameObject.activeSelf);
        Game.Type("wait 0.2");
        Assert.False(menu.PopupConfirmAction.gameObject.activeSelf);
        Assert.Same(modal, menu.PopupOptions.transform.parent);
        Assert.True(View.Instance.ModalPanelPopup.IsVisible);

        // Closing the last popup hides the panel and plays the camera's modal hide state.
        Game.Type("press Cancel", "wait 0.5");
        Assert.False(View.Instance.ModalPanelPopup.IsVisible);
        Assert.Equal("Camera_ModalHide", View.Instance.AnimatorCameras.LastState);
    }

    [Fact]
    public void AViewChangeUnloadsTheViewLeftAfterTheFadeAndAMissingKeyShowsItself()
    {
        Game.QuickGame();
        MainView.Instance.ShowSpaceShipView();
        // During the fade the galaxy stays active. After a second it is recorded as PreviousView
        // and deactivated, and showing the galaxy again reactivates it.
        Assert.True(View.Instance.GalaxyMoveable.gameObject.activeSelf);
        Game.Type("wait 1");
        Assert.Same(View.Instance.SpaceShipView.transform, View.Instance.CurrentView);
        Assert.Same(GalaxyView.Instance.transform, View.Instance.PreviousView);
        Assert.False(View.Instance.GalaxyMoveable.gameObject.activeSelf);
        Assert.False(GalaxyView.Instance.gameObject.activeSelf);
        MainView.Instance.ShowGalaxyView();
        Game.Type("wait 1");
        Assert.True(View.Instance.GalaxyMoveable.gameObject.activeInHierarchy);

        // A missing key gives an empty string, yet ShowPopup falls back to showing the key itself.
        Assert.Equal(string.Empty, LanguageDictionary.Instance.GetInterfaceDesc("noSuchKey"));
        View.Instance.ShowPopup("noSuchKey");
        Game.Type("wait 0.1");
        Assert.Contains("noSuchKey\n[Ok]", Game.Screen);
    }

    [Fact]
    public void TheScoreIsTweetedFromTheGameOver()
    {
        // The first game's destroyed handler leaves the social events to the second's.
        Game.QuickGame();
        Game.QuickGame();
        // Clearing the last message means the assertion reads only the post made by this game
        // over.
        SoomlaProfile.LastPostedMessage = null;
        Game.Type("press Pause", "press GiveUp", "wait 2", "press Tweet", "wait 0.5");
        Assert.Contains("Success\n[Ok]", Game.Screen);
        Assert.StartsWith("I just scored " + PlayerPrefs.GetInt("CurrentScore") + " ", SoomlaProfile.LastPostedMessage);

        Game.Type("press Ok");

        // Ok must close the twitter background as well as the result popup.
        Assert.False(TwitterHandler.Instance.twitterBg.activeSelf);
    }
}
