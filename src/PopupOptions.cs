/*
 * Options popup for audio, language, quality, resolution, full screen and travel-animation
 * settings. Each control writes directly into GameplayManager.Instance.Parameters and, for audio,
 * into the live music and sound sources, so changes take effect at once. Show keeps a copy of the
 * parameters, Cancel restores that copy and re-applies its volumes, mute states and language, and
 * Apply saves. The Change methods step through lists with wrap-around, and the Compute methods
 * refresh icons and check colours from the current parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class PopupOptions : Popup
{
	[Serializable]
	public class UI
	{
		public Text ResolutionText;
		public Text QualityText;
		public Text LanguageText;
		public Image ButtonMusic;
		public Image ButtonSound;
		public Slider MusicSlider;
		public Slider SoundSlider;
		public Image FullScreenChek;
		public Image SkipTravelAnimationCheck;
	}

	public UI ui;

	public Sprite MusicOn;
	public Sprite MusicOff;
	public Sprite SoundOn;
	public Sprite SoundOff;

	public Color CheckOn;
	public Color CheckOff;

	public GameObject screenCleaner;

	public string[] Qualities	= new string[2] {"Normal", "High"};
	/// <summary>
	/// The order must match the Language values, since ChangeLanguage casts the list index straight
	/// to Language and Show picks the label by the Language value.
	/// </summary>
	public string[] Languages	= new string[5] {"Français", "English", "русский", "Deutsch", "Español"};

	private int _indexLanguage;
	private int _indexResolution;

	/// <summary>
	/// Copy taken in Show; Cancel makes it the live Parameters again.
	/// </summary>
	private Parameters _previousParameters;

	public override void Show ()
	{
		_previousParameters			= Instantiate(GameplayManager.Instance.Parameters) as Parameters;

		ui.MusicSlider.value		= GameplayManager.Instance.Parameters.MusicVolume;
		ui.SoundSlider.value		= GameplayManager.Instance.Parameters.SoundVolume;

		_indexLanguage 				= (int)GameplayManager.Instance.Parameters.Language;
		// Apply sets the resolution of this index, so it starts at the current one.
		_indexResolution			= Array.IndexOf(Screen.resolutions, Screen.currentResolution);
		ui.LanguageText.text		= Languages[_indexLanguage];
		ComputeMusicIcon();
		ComputeSoundIcon();
		ComputeSkipTravelAnimation();
		base.Show();
	}

	/// <summary>
	/// Rebuilds the quality labels in the newly chosen language and shows the one for the current
	/// IndexQuality.
	/// </summary>
	private void RefreshLanguageQuality()
	{
		Qualities					= new string[2] {LanguageDictionary.Instance.GetInterfaceDesc("normalQuality"), LanguageDictionary.Instance.GetInterfaceDesc("highQuality")};
		ui.QualityText.text			= Qualities[GameplayManager.Instance.Parameters.IndexQuality];
	}
			
	public void Apply()
	{
		GameplayManager.Instance.Parameters.Save();
		if (View.Instance != null)
		{
			// DontRequireReceiver lets the broadcast reach objects under View that have no
			// QualityChange method without raising an error.
			View.Instance.BroadcastMessage("QualityChange", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Turns on screenCleaner a frame before changing resolution and quality, and turns it off a
	/// frame after, so that object is active while the switch is made. The resolution comes from
	/// _indexResolution and the full-screen flag from Parameters.IsFullScreen.
	/// </summary>
	private IEnumerator coChangeResolution()
	{
		yield return new WaitForEndOfFrame();
		screenCleaner.SetActive(true);
		yield return new WaitForEndOfFrame();
		Resolution resolution			= Screen.resolutions[_indexResolution];
		Screen.SetResolution(resolution.width, resolution.height, GameplayManager.Instance.Parameters.IsFullScreen);
		QualitySettings.SetQualityLevel(GameplayManager.Instance.Parameters.IndexQuality);
		yield return new WaitForEndOfFrame();
		screenCleaner.SetActive(false);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Restoring the copy alone would not change what is playing, so the music and sound sources
	/// are reset to its volume and mute values and the text is refreshed in its language.
	/// </summary>
	public void Cancel()
	{
		GameplayManager.Instance.Parameters = _previousParameters;
		if (Audio.Instance != null)
		{
			Audio.Instance.CurrentAudioSource.volume = GameplayManager.Instance.Parameters.MusicVolume;
			Audio.Instance.CurrentAudioSource.mute = !GameplayManager.Instance.Parameters.MusicState;
		}

		if (SoundReference.Instance != null)
		{
			SoundReference.Instance.AudioSource.volume = GameplayManager.Instance.Parameters.SoundVolume;
			SoundReference.Instance.AudioSource.mute = !GameplayManager.Instance.Parameters.SoundState;
		}
		GameplayManager.Instance.RefreshLanguageInGame();
	}

	public void ToggleMusic()
	{
		GameplayManager.Instance.Parameters.MusicState = !GameplayManager.Instance.Parameters.MusicState;
		if (Audio.Instance != null)
		{
			Audio.Instance.CurrentAudioSource.volume = GameplayManager.Instance.Parameters.MusicVolume;
			Audio.Instance.CurrentAudioSource.mute = !GameplayManager.Instance.Parameters.MusicState;
		}

		// Turning music on at volume 0 would stay silent, so the slider is raised by 0.1 instead
		// of the volume being written directly.
		if (GameplayManager.Instance.Parameters.MusicState && GameplayManager.Instance.Parameters.MusicVolume == 0)
		{
			ChangeMusicVolume(0.1f);
		}
		ComputeMusicIcon();
	}

	public void ToggleSound()
	{
		GameplayManager.Instance.Parameters.SoundState = !GameplayManager.Instance.Parameters.SoundState;
		if (SoundReference.Instance != null)
		{
			SoundReference.Instance.AudioSource.volume = GameplayManager.Instance.Parameters.SoundVolume;
			SoundReference.Instance.AudioSource.mute = !GameplayManager.Instance.Parameters.SoundState;
		}

		if (GameplayManager.Instance.Parameters.SoundState && GameplayManager.Instance.Parameters.SoundVolume == 0)
		{
			ChangeSoundVolume(0.1f);
		}
		ComputeSoundIcon();
	}

	public void ComputeMusicIcon()
	{
		if (GameplayManager.Instance.Parameters.MusicState)
		{
			ui.ButtonMusic.sprite = MusicOn;
		}
		else
		{
			ui.ButtonMusic.sprite = MusicOff;
		}
	}

	public void ComputeSoundIcon()
	{
		if (GameplayManager.Instance.Parameters.SoundState)
		{
			ui.ButtonSound.sprite = SoundOn;
		}
		else
		{
			ui.ButtonSound.sprite = SoundOff;
		}
	}

	/// <summary>
	/// Does nothing while the popup is hidden. Otherwise a volume of 0 turns music off and any
	/// value above 0 turns it on, so the slider and the icon agree.
	/// </summary>
	public void SetMusicVolume(float value)
	{
		if (!IsVisible)
		{
			return;
		}

		GameplayManager.Instance.Parameters.MusicVolume = value;
		if (Audio.Instance != null)
		{
			Audio.Instance.CurrentAudioSource.volume = value;
		}

		if (value > 0)
		{
			GameplayManager.Instance.Parameters.MusicState = true;
		}
		else
		{
			GameplayManager.Instance.Parameters.MusicState = false;
		}
		ComputeMusicIcon();
	}

	public void SetSoundVolume(float value)
	{
		if (!IsVisible)
		{
			return;
		}

		GameplayManager.Instance.Parameters.SoundVolume = value;
		if (SoundReference.Instance != null)
		{
			SoundReference.Instance.AudioSource.volume = value;
		}

		if (value > 0)
		{
			GameplayManager.Instance.Parameters.SoundState = true;
		}
		else
		{
			GameplayManager.Instance.Parameters.SoundState = false;
		}
		ComputeSoundIcon();
	}

	/// <summary>
	/// Adds to the slider's value; the slider keeps the result within its own range.
	/// </summary>
	public void ChangeMusicVolume(float value)
	{
		ui.MusicSlider.value += value;
	}

	public void ChangeSoundVolume(float value)
	{
		ui.SoundSlider.value += value;
	}

	public void ChangeResolution(int value)
	{
		// Steps with wrap-around: with 4 resolutions, index 3 plus 1 gives 0, and index 0 minus 1
		// gives -1, which is then set to 3.
		_indexResolution				= (_indexResolution + value) % Screen.resolutions.Length;
		if (_indexResolution < 0)
		{
			_indexResolution			= Screen.resolutions.Length - 1;
		}
		Resolution resolution			= Screen.resolutions[_indexResolution];
		ui.ResolutionText.text			= resolution.width + " x " + resolution.height;
	}

	public void ChangeLanguage(int value)
	{
		_indexLanguage					= (_indexLanguage + value) % Languages.Length;
		if (_indexLanguage < 0)
		{
			_indexLanguage				= Languages.Length - 1;
		}
		ui.LanguageText.text			= Languages[_indexLanguage];
		// Applies the language immediately, so the game text and this popup's quality labels
		// change before Apply is pressed.
		GameplayManager.Instance.Parameters.Language = (Language)_indexLanguage;
		GameplayManager.Instance.RefreshLanguageInGame();
		RefreshLanguageQuality();
	}

	public void ChangeQuality(int value)
	{
		// Uses the same wrap-around over the two quality labels: index 1 plus 1 gives 0, and index
		// 0 minus 1 gives 1.
		GameplayManager.Instance.Parameters.IndexQuality = (GameplayManager.Instance.Parameters.IndexQuality + value) % Qualities.Length;
		if (GameplayManager.Instance.Parameters.IndexQuality < 0)
		{
			GameplayManager.Instance.Parameters.IndexQuality = Qualities.Length - 1;
		}
		ui.QualityText.text				= Qualities[GameplayManager.Instance.Parameters.IndexQuality];
	}

	// FULL SCREEN
	public void ToggleFullScreen()
	{
		GameplayManager.Instance.Parameters.IsFullScreen = !GameplayManager.Instance.Parameters.IsFullScreen;
		ComputeFullScreenCheck();
	}

	public void ToggleSkipTravelAnimation()
	{
		GameplayManager.Instance.Parameters.SkipTravelAnimation = !GameplayManager.Instance.Parameters.SkipTravelAnimation;
		ComputeSkipTravelAnimation();
	}

	private void ComputeFullScreenCheck()
	{
		ui.FullScreenChek.color			= GameplayManager.Instance.Parameters.IsFullScreen ? CheckOn : CheckOff;
	}

	private void ComputeSkipTravelAnimation()
	{
		ui.SkipTravelAnimationCheck.color = GameplayManager.Instance.Parameters.SkipTravelAnimation ? CheckOn : CheckOff;
	}
}
