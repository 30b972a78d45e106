/*
 * Holds game settings as a ScriptableObject and mirrors most of them to PlayerPrefs. Load sets the
 * language, detecting it from the system language on first access, then reads volumes, toggles and
 * options. Save writes those keys back and flushes them. Version, IndexQuality, IsQuitting,
 * GameMode and IsLoadingGame are never read from or written to PlayerPrefs here.
 */
using UnityEngine;
using System;

[Serializable]
public class Parameters : ScriptableObject
{
	[Header("General Settings")]
	public string Version;
	public Language Language;
	public bool IsPlayingTutorial;
    public bool IsQuitting;
    public int IndexQuality;

    [Header("Game Settings")]
    public bool EasyGame;
	public bool CemeteryGates;
    public GameModes GameMode;
    public bool IsLoadingGame = true;
	[Range(0, 1)]
	public float MusicVolume = 1;
	[Range(0, 1)]
	public float SoundVolume = 1;
	public bool MusicState = true;
	public bool SoundState = true;
    public bool IsFullScreen = true;
    public bool SkipTravelAnimation = true;

	public enum GameModes
	{
		Classic,
		EternalQuest,
        AlienFriends,
	}

	/// <summary>
	/// Scores count for the leaderboard only when the cemetery option is off.
	/// </summary>
	public bool isLeaderbaordable()
	{
		if(CemeteryGates == true)
		{
			return false;
		}
		
		return true;
	}
	
	public void Load()
	{
		bool isFirstAccess = false;
        if (PlayerPrefs.HasKey("Language"))
        {
            // The NewVersion marker is written during first access below. If a Language value is
            // stored without the marker and that value is 1, detection runs again. Any other
            // stored value leaves Language as it is and writes no marker.
            if (PlayerPrefs.HasKey("NewVersion"))
            {
                Language = (Language)PlayerPrefs.GetInt("Language");
            }
            else //This is a fix for the previous languages that had no French
            {
                if (PlayerPrefs.GetInt("Language") == 1)
                {
                    isFirstAccess = true;
                }
            }
        }
        else
            isFirstAccess = true;

        if (isFirstAccess)
        {
			// Starts from English, and any of four matching system languages replaces it; for
			// example, a German system gives de. The result and the NewVersion marker are saved
			// immediately.
			Language = Language.en;

			if(Application.systemLanguage.ToString().Equals("French"))
				Language = Language.fr;
			
			if(Application.systemLanguage.ToString().Equals("Russian"))
				Language = Language.ru;
			
			if(Application.systemLanguage.ToString().Equals("German"))
				Language = Language.de;
			
			if(Application.systemLanguage.ToString().Equals("Spanish"))
				Language = Language.es;
			
			PlayerPrefs.SetInt("Language", (int)Language);
            PlayerPrefs.SetString("NewVersion", "MP");
            PlayerPrefs.Save();
        }
        // For these keys, a missing key keeps the current field value.
        if (PlayerPrefs.HasKey("MusicVolume")) MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
        if (PlayerPrefs.HasKey("SoundVolume")) SoundVolume = PlayerPrefs.GetFloat("SoundVolume");
        if (PlayerPrefs.HasKey("MusicState")) MusicState = PlayerPrefs.GetInt("MusicState") == 1;
        if (PlayerPrefs.HasKey("SoundState")) SoundState = PlayerPrefs.GetInt("SoundState") == 1;
        if (PlayerPrefs.HasKey("SkipTravelAnimation")) SkipTravelAnimation = PlayerPrefs.GetInt("SkipTravelAnimation") == 1;

		// These two options become false when their key is missing instead of keeping the current
		// value.
		EasyGame = PlayerPrefs.HasKey("EasyGameOpt") && PlayerPrefs.GetInt("EasyGameOpt") == 1;
		CemeteryGates = PlayerPrefs.HasKey("CemeteryOpt") && PlayerPrefs.GetInt("CemeteryOpt") == 1;

        // The tutorial stays on unless the key exists and holds a value other than 1.
        IsPlayingTutorial = !PlayerPrefs.HasKey("IsPlayingTutorial") || PlayerPrefs.GetInt("IsPlayingTutorial") == 1;
    }

    public void Save()
    {
        PlayerPrefs.SetInt("Language", (int)Language);
        PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
        PlayerPrefs.SetFloat("SoundVolume", SoundVolume);
        PlayerPrefs.SetInt("MusicState", MusicState ? 1 : 0);
        PlayerPrefs.SetInt("SoundState", SoundState ? 1 : 0);
        PlayerPrefs.SetInt("SkipTravelAnimation", SkipTravelAnimation ? 1 : 0);
        PlayerPrefs.SetInt("EasyGameOpt", EasyGame ? 1 : 0);
        PlayerPrefs.SetInt("CemeteryOpt", CemeteryGates ? 1 : 0);
        PlayerPrefs.SetInt("IsPlayingTutorial", IsPlayingTutorial ? 1 : 0);

        PlayerPrefs.Save();
    }
}
