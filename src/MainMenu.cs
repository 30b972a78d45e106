/*
 * Runs the title screen: it loads the saved parameters, picks a language, starts the title music
 * and enables Continue only when a save file exists. Menu buttons open the options, new-game,
 * confirm and credits popups, or store a scene index in _levelToLoad and start a fade whose
 * callback, LoadLevel, then loads that scene. Quitting goes through a confirm popup and the splash
 * scene. The remaining buttons open store, community and achievement pages, using the Steam
 * overlay on desktop when Steam is running.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using Steamworks;

public class MainMenu : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Popup OptionsPanel;
		public Button ContinueButtonMobile;
		public Button ContinueButtonPC;
		public Text BuildNumber;
		public Popup PopupOptions;
		public Popup PopupNewGame;
		public PopupConfirm PopupConfirmAction;
		public Popup PopupCredits;
		public FadeToBlack FadeToBlack;
	}

	public UI ui;
	public AudioClip TitleMusic;

	public static MainMenu Instance;			// Instance of class to call it from other script

	/// <summary>
	/// Scene index that LoadLevel loads; each caller sets it before starting the fade that ends in
	/// LoadLevel.
	/// </summary>
	private int _levelToLoad = 0;
	private string _currentLanguage;

	public void OnEnable ()
	{
		Instance = this;
	}

	void Start ()
	{
		float _startupTime = PlayerPrefs.GetFloat("StartTime");
		Application.targetFrameRate = 60;
		GameplayManager.Instance.Parameters.Load();
		PlayMusic();

		// A saved language choice wins. With none, the Steam client language is mapped to a
		// Language value, and any unlisted name falls back to English. With neither a saved choice
		// nor Steam, no refresh is made here.
		if (PlayerPrefs.HasKey("Language"))
		{
			GameplayManager.Instance.RefreshLanguageInGame();
		}
		else if (SteamManager.Initialized)
		{
			_currentLanguage = SteamApps.GetCurrentGameLanguage();

			switch (_currentLanguage)
			{
				case "french": GameplayManager.Instance.Parameters.Language = Language.fr; break;
				case "english": GameplayManager.Instance.Parameters.Language = Language.en; break;
				case "russian": GameplayManager.Instance.Parameters.Language = Language.ru; break;
				case "spanish": GameplayManager.Instance.Parameters.Language = Language.es; break;
				case "german": GameplayManager.Instance.Parameters.Language = Language.de; break;
				default: GameplayManager.Instance.Parameters.Language = Language.en; break;
			}

			GameplayManager.Instance.RefreshLanguageInGame();
		}

		// Marks the object holding this component to survive scene loads, so Instance keeps
		// pointing at it.
		DontDestroyOnLoad(this);

		ui.ContinueButtonMobile.interactable = File.Exists(SaveManager.SaveFilePath);
		ui.ContinueButtonPC.interactable = File.Exists(SaveManager.SaveFilePath);
		ui.BuildNumber.text = "Version : " + GameplayManager.Instance.Parameters.Version;
	}

	void Update ()
	{
		// Escape does not quit at once; it opens the same confirmation as the quit button.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			QuitGame();
		}
	}



	/* ------ GENERAL ------ */
	private void PlayMusic()
	{
		if (Audio.Instance != null)
			Audio.Instance.PlayMusic(TitleMusic, 2, true);
	}


	/// <summary>
	/// Each language setter stores the choice in Parameters and then refreshes the displayed text.
	/// </summary>
	public void SetFrenchLanguage()
	{
		GameplayManager.Instance.Parameters.Language = Language.fr;
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	public void SetEnglishLanguage()
	{
		GameplayManager.Instance.Parameters.Language = Language.en;
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	public void SetRussianLanguage()
	{
		GameplayManager.Instance.Parameters.Language = Language.ru;
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	public void SetGermanLanguage()
	{
		GameplayManager.Instance.Parameters.Language = Language.de;
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	public void SetSpanishLanguage()
	{
		GameplayManager.Instance.Parameters.Language = Language.es;
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	/* ------ MAIN MENU ------ */
	public void ShowOptionsPanelMobile()
	{
		ui.OptionsPanel.Show();
	}

	public void HideOptionsPanelMobile()
	{
		ui.OptionsPanel.Hide();
	}

	public void ShowOptions()
	{
		ui.PopupOptions.Show();
	}

	public void HideOptions()
	{
		ui.PopupOptions.Hide();
	}

	public void ContinueGame()
	{
		// Marks the player as loading a save before the loading scene starts.
		GameplayManager.Instance.Player.IsLoadingGame = true;
		_levelToLoad = Constant.LOADING_ID_SCENE;

		ui.FadeToBlack.StartFadeToBlack(LoadLevel);
	}

	/// <summary>
	/// With an existing save, the player must confirm that progress will be lost before the
	/// new-game options appear; without one, they appear at once.
	/// </summary>
	public void NewGame()
	{
		if (File.Exists(SaveManager.SaveFilePath))
		{
			ui.PopupConfirmAction.Show(LanguageDictionary.Instance.GetInterfaceDesc("newGameDeleteProgress"), ShowGameOptions);
		}
		else ShowGameOptions();
	}

	private void ShowGameOptions()
	{
		ui.PopupNewGame.Show();
	}

	/// <summary>
	/// Starts a fresh game through the intro scene, and clears the PopupManager list first so no
	/// popup carries over.
	/// </summary>
	public void NewGameImmediate()
	{
		GameplayManager.Instance.Player.IsLoadingGame = false;
		_levelToLoad = Constant.INTRO_ID_SCENE;
		PopupManager.Instance.Popups.Clear();
		ui.FadeToBlack.StartFadeToBlack(LoadLevel);
	}

	/// <summary>
	/// Works like NewGame but skips the options popup and the intro, going straight to the loading
	/// scene.
	/// </summary>
	public void QuickGame()
	{
		if (File.Exists(SaveManager.SaveFilePath))
		{
			ui.PopupConfirmAction.Show(LanguageDictionary.Instance.GetInterfaceDesc("newGameDeleteProgress"), QuickGameImmediate);
		}
		else QuickGameImmediate();
	}

	private void QuickGameImmediate()
	{
		GameplayManager.Instance.Player.IsLoadingGame = false;
		_levelToLoad = Constant.LOADING_ID_SCENE;
		PopupManager.Instance.Popups.Clear();
		ui.FadeToBlack.StartFadeToBlack(LoadLevel);
	}

	private void LoadLevel()
	{
		Application.LoadLevel(_levelToLoad);
	}

	public void QuitGame()
	{
		// On confirm, music stops and IsQuitting is set before the splash scene loads, so
		// SplashScreen.Start plays its fade-out instead of loading the menu again.
		ui.PopupConfirmAction.Show(LanguageDictionary.Instance.GetInterfaceDesc("confirmQuit"), () =>
		{
			Audio.Instance.StopMusic();
			GameplayManager.Instance.Parameters.IsQuitting = true;
			ui.FadeToBlack.StartFadeToBlack(LoadSplashScreen);
			Application.Quit();
		});
	}

	private void LoadSplashScreen()
	{
		Application.LoadLevel(Constant.SPLASH_SCREEN_SCENE);
	}

	/* ------ CREDITS ------ */
	public void ShowCredits()
	{
		ui.PopupCredits.Show();
	}

	public void ShowFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	public void ShowTwitter()
	{
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}

	/// <summary>
	/// Mobile builds pick the store page from the bundle identifier. Desktop uses the Steam overlay
	/// when Steam is initialized and the browser otherwise.
	/// </summary>
	public void RateTheGame()
	{
		if (GameplayManager.IsMobile())
		{
			if (BundleIdentificator.Instance.bundleIdentifier == "com.example.amazon.games.outthere")
			{
				Application.OpenURL("http://www.amazon.com/Example-Studio-Out-There-Edition/dp/YOUR_AMAZON_APP_ASIN#customerReviews");
			}
			else
			{
				Application.OpenURL("market://details?id=com.example.google.games.outthere");
			}
		}
		else
		{
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/recommended/recommendgame/YOUR_STEAM_APP_ID");
			}
			else
			{
				Application.OpenURL("http://store.steampowered.com/recommended/recommendgame/YOUR_STEAM_APP_ID");
			}
		}
	}

	public void ShowForum()
	{
		if (GameplayManager.IsMobile())
		{
			Application.OpenURL("http://outthere-forum.example/");
		}
		else
		{
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/YOUR_STEAM_APP_ID/discussions/");
			}
			else
			{
				Application.OpenURL("http://steamcommunity.com/app/YOUR_STEAM_APP_ID/discussions/");
			}
		}
	}

	public void ShowMoreGames()
	{
		if (GameplayManager.IsMobile())
		{
			Application.OpenURL("http://www.studio.example");
		}
		else
		{
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlayToWebPage("http://www.studio.example");
			}
			else
			{
				Application.OpenURL("http://www.studio.example");
			}
		}
	}

	/// <summary>
	/// Uses the same platform split as RateTheGame, except that the desktop browser fallback opens
	/// a different page from the one shown in the Steam overlay.
	/// </summary>
	public void ShowSoundtrack()
	{
		if (GameplayManager.IsMobile())
		{
			if (BundleIdentificator.Instance.bundleIdentifier == "com.example.amazon.games.outthere")
			{
				Application.OpenURL("http://www.amazon.fr/gp/product/YOUR_AMAZON_SOUNDTRACK_ASIN/");
			}
			else
			{
				Application.OpenURL("https://play.google.com/store/music/album/Composer_Out_There_Omega_Edition?id=YOUR_PLAY_ALBUM_ID");
			}
		}
		else
		{
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/app/YOUR_STEAM_SOUNDTRACK_APP_ID/");
			}
			else
			{
				Application.OpenURL("http://composer.example/album/out-there-omega-edition");
			}
		}
	}

	/// <summary>
	/// Opens the overlay's achievements dialog, or the community page in a browser when Steam is
	/// not initialized.
	/// </summary>
	public void ShowSteamLeaderboard()
	{
		if (SteamManager.Initialized)
		{
			SteamFriends.ActivateGameOverlay("Achievements");
		}
		else
		{
			Application.OpenURL("http://steamcommunity.com/app/YOUR_STEAM_APP_ID");
		}
	}

	/// <summary>
	/// An unauthenticated user is only sent to authentication; the achievements screen is not shown
	/// in the same call.
	/// </summary>
	public void ShowIOSLeaderboard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			IOS_GameCenterManager.Instance.Authenticate();
		}
	}

	public void ShowAndroidLeaderboard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Android_GooglePlayGamesManager.Instance.Authenticate();
		}
	}
}
