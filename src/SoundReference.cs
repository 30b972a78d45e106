/*
 * Drives the game's sound effects and music. Sound effects go through one AudioSource: PlaySound
 * starts a clip, and StopSound starts a fade that Update carries out over DurationFadeOutFX. Music
 * is chosen by a state machine that Start builds and Update advances each frame outside the main
 * menu. Its conditions read NextMusicType and the end time stored by ComputeMusicDuration. Each
 * music state calls a Play method, which starts a clip through Audio.Instance, records when the
 * clip ends and usually sets NextMusicType back to Ambience.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SoundReference : MonoBehaviour
{
    // ========================================================
    // ===============  ENUM  =================================
    // ========================================================
    public enum MusicType
    {
        Star,
        Garden,
        Ambience,
        Cinematic,
        GameOver,
        GamePlay,
        Enemy
    }
    // ========================================================
    // ===============  CONFIGURATION  ========================
    // ========================================================
    public float DurationFadeOutFX = 0.2f;
    /// <summary>
    /// Passed as the fade time to every Audio.Instance music call. IsMusicEnded also subtracts it
    /// from the stored end time, so the next track can begin this many seconds before the current
    /// one finishes.
    /// </summary>
    public float DurationFadeOutMusic = 2f;
    /// <summary>
    /// Source for all sound effects. PlaySound does nothing when it is null, but StopSound and
    /// Update use it without a check.
    /// </summary>
    public AudioSource AudioSource;
    public AudioListener AudioListener;
    public SoundReferenceData SoundData;

    // ========================================================
    // ===============  SHARED RESOURCES  =====================
    // ========================================================
    public MusicType NextMusicType = MusicType.GamePlay;    
    /// <summary>
    /// Index into SoundData.GardenPlaylist. It is increased before use, so starting from 0 with
    /// three tracks the order is 1, 2, 0, 1 and so on.
    /// </summary>
    public int CurrentGardenMusic = 0;
    
    // ========================================================
    // ===============  SINGLETON  ============================
    // ========================================================
    public static SoundReference Instance;

    // ========================================================
    // ===============  PRIVATE ATTRIBUTES  ===================
    // ========================================================
    private float _startFadeOut = float.MinValue;
    /// <summary>
    /// Absolute Time.time at which the last started music clip ends. Its default of 0 makes
    /// IsMusicEnded true from the first frame.
    /// </summary>
    private float _endTimeLastMusic;
    StateMachine _musicFSM;

    // ========================================================
    // ===============  UNITY METHODS  ========================
    // ========================================================
    void OnEnable()
    {
        Instance = this;
    }

    void Start()
    {
        // Destroys this object's AudioListener only when an Audio instance exists. Every music
        // Play method also does nothing without Audio.Instance.
        if (Audio.Instance != null)
        {
            Destroy(AudioListener);
        }
        CreateMusicStateMachine();
    }

    void Update()
    {
        if (_startFadeOut >0)
        {
            // Linear fade. With DurationFadeOutFX 0.2 and SoundVolume 1, the volume is 0.5 at 0.1
            // s after StopSound and 0 at 0.2 s.
            float normalizedTime = (Time.time - _startFadeOut) / DurationFadeOutFX;
            AudioSource.volume = GameplayManager.Instance.Parameters.SoundVolume * (1 - normalizedTime);
            // When the fade completes, the source stops and its volume goes back to the configured
            // level, so the next PlaySound starts at full volume.
            if (normalizedTime >= 1)
            {
                AudioSource.Stop();
                AudioSource.volume = GameplayManager.Instance.Parameters.SoundVolume;
                _startFadeOut = float.MinValue;
            }
        }
        // The music machine is not advanced while the main menu is shown, or before Start has
        // created it.
        if (!View.Instance.IsMainMenu && _musicFSM != null)
        {
            _musicFSM.Update();
        }
    }

    private void CreateMusicStateMachine()
    {
        _musicFSM = new StateMachine("Music");

        // Every state except None is registered with the Play method that starts its music. None
        // has no callbacks and is the initial state.
        ActionState noneState = _musicFSM.AddActionState("None", null,null,null);
        ActionState starState = _musicFSM.AddActionState("Star", PlayStarMusic, null,null);
        ActionState gardenState = _musicFSM.AddActionState("Garden", PlayGardenMusic, null,null);
        ActionState ambienceState = _musicFSM.AddActionState("Ambience", PlayAmbienceMusic, null,null);
        ActionState cinematicState = _musicFSM.AddActionState("Cinematic", PlayCinematicMusic, null, null);
        ActionState enemyState = _musicFSM.AddActionState("Enemy", PlayEnemiesMusic, null, null);
        ActionState gameoverState = _musicFSM.AddActionState("GameOver", PlayGameOverMusic, null, null);
        ActionState gameplayState = _musicFSM.AddActionState("GamePlay", PlayGameplayMusic, null, null);

        // Conditions without "Now" also wait for IsMusicEnded, so GamePlay moves to Star only near
        // the end of its clip, while Ambience moves to Star as soon as it is requested.
        _musicFSM.AddTransition(gameplayState, starState, CanPlayStarMusic);       
        _musicFSM.AddTransition(gameplayState, gardenState, CanPlayGardenMusicNow); 
        _musicFSM.AddTransition(starState, gardenState, CanPlayGardenMusicNow);
        _musicFSM.AddTransition(starState, ambienceState, IsMusicEnded);            
        // Garden can lead back to Garden, so a Garden request made near the end of a garden track
        // leads again to the Garden state and its PlayGardenMusic.
        _musicFSM.AddTransition(gardenState, gardenState, CanPlayGardenMusic);
        _musicFSM.AddTransition(gardenState, ambienceState, IsMusicEnded);           
        // These overloads name only a target state and a condition, unlike the others, which name
        // a source state as well.
        _musicFSM.AddTransition(cinematicState, CanPlayCinematicMusicNow); 
        _musicFSM.AddTransition(enemyState, CanPlayEnemyMusicNow);            
        _musicFSM.AddTransition(gameoverState, CanPlayGameOverMusicNow); 
        _musicFSM.AddTransition(ambienceState, CanPlayAmbienceMusic); 
        _musicFSM.AddTransition(ambienceState, starState, CanPlayStarMusicNow);
        _musicFSM.AddTransition(ambienceState, gardenState, CanPlayGardenMusicNow); 
        _musicFSM.AddTransition(enemyState, ambienceState, CanPlayAmbienceMusicNow);       
        _musicFSM.AddTransition(enemyState, ambienceState, IsMusicEnded);        
        _musicFSM.AddTransition(cinematicState, ambienceState, CanPlayAmbienceMusicNow);  
        _musicFSM.AddTransition(cinematicState, ambienceState, IsMusicEnded);
        // From None the IsLoading transition is added before the unconditional one to GamePlay.
        _musicFSM.AddTransition(noneState, starState, IsLoading);
        _musicFSM.AddTransition(noneState, gameplayState, TrueCondition);   
        _musicFSM.CurrentState = noneState;
    }

    // ========================================================
    // ===============  STATE MACHINE CONDITIONS  =============
    // ========================================================
    private bool TrueCondition()
    {
        return true;
    }
    private bool IsLoading() {
        return GameplayManager.Instance.Player.IsLoadingGame;
    }

    private bool IsMusicEnded()
    {
        // Example: a 120 s clip started at t = 10 gives an end time of 130. With a 2 s fade, this
        // is true from t = 128.
        return (_endTimeLastMusic - DurationFadeOutMusic) <= Time.time;
    }

    private bool CanPlayStarMusic()
    {        
        return IsMusicEnded() && NextMusicType == MusicType.Star;
    }

    private bool CanPlayStarMusicNow()
    {
        return NextMusicType == MusicType.Star;
    }

    private bool CanPlayAmbienceMusic()
    {
        return IsMusicEnded() && NextMusicType == MusicType.Ambience;
    }

    private bool CanPlayAmbienceMusicNow()
    {
        return NextMusicType == MusicType.Ambience;
    }

    private bool CanPlayGardenMusic()
    {
        return IsMusicEnded() && NextMusicType == MusicType.Garden;
    }

    private bool CanPlayGardenMusicNow()
    {
        return NextMusicType == MusicType.Garden;
    }

    private bool CanPlayEnemyMusicNow()
    {
        return NextMusicType == MusicType.Enemy;
    }

    private bool CanPlayCinematicMusicNow()
    {
        return NextMusicType == MusicType.Cinematic;
    }

    private bool CanPlayGameOverMusicNow()
    {
        return NextMusicType == MusicType.GameOver;
    }

    // ========================================================
    // ===============  SOUND METHODS  ========================
    // ========================================================
    public void PlaySound(AudioClip audioClip, bool loop = false)
    { 
        // With no AudioSource the call is ignored.
        if (AudioSource != null) 
        {
            // Cuts off an effect that is still fading, so the fade does not carry over and lower
            // the new clip.
            if (_startFadeOut!=float.MinValue)
            {
                AudioSource.Stop();
            }
            _startFadeOut = float.MinValue;
            AudioSource.volume = GameplayManager.Instance.Parameters.SoundVolume;
            // A looping effect plays as the source's clip until StopSound, since a one-shot never
            // loops; other effects play over it.
            if (loop)
            {
                AudioSource.loop = true;
                AudioSource.clip = audioClip;
                AudioSource.Play();
            }
            else
            {
                AudioSource.PlayOneShot(audioClip);
            }
            // Mute follows the SoundState setting on every play, so a settings change takes effect
            // with the next sound.
            AudioSource.mute = !GameplayManager.Instance.Parameters.SoundState;
        }
    }
    public void StopSound()
    {
        // Clears loop so a looping clip can end, then lets Update fade the volume and stop the
        // source.
        AudioSource.loop = false;
        _startFadeOut = Time.time;
    }
    // ========================================================
    // ===============  PLAY FX  ==============================
    // ========================================================
    public void PlayDrill()
    {
        // Each Play method in this block passes one SoundData entry's Reference to PlaySound. Only
        // PlayFuel, PlayOxygen and PlayHull loop; the rest play as one-shots.
        PlaySound(SoundData.Drill.Reference);
    }

    public void PlayProbe()
    {
        PlaySound(SoundData.Probe.Reference); 
    }

    public void PlayCancel()
    {
        PlaySound(SoundData.Cancel.Reference); 
    }

    public void PlayTouchStar()
    {
        PlaySound(SoundData.TouchStar.Reference); 
    }

    public void PlayTouchTab()
    {
        PlaySound(SoundData.Tab.Reference); 
    }

    public void PlayClose()
    {
        PlaySound(SoundData.Close.Reference); 
    }

    public void PlayTouchPlanet()
    {
        PlaySound(SoundData.TouchPlanet.Reference); 
    }

    public void PlayOrbit()
    {
        PlaySound(SoundData.Orbit.Reference); 
    }
    
    public void PlayAlienDialogue()
    {
        PlaySound(SoundData.AlienDialogue.Reference); 
    }

    public void PlayGrabResource()
    {
        PlaySound(SoundData.GrabResource.Reference); 
    }
    
    public void PlayButtonPush()
    {
        PlaySound(SoundData.ButtonPush.Reference);
    }
    
    public void PlayFuel()
    {
        // Loops until StopSound is called.
        PlaySound(SoundData.Fuel.Reference, true);
    }
    
    public void PlayOxygen()
    {
        PlaySound(SoundData.Vital.Reference, true);
    }

    public void PlayHull()
    {
        PlaySound(SoundData.Hull.Reference, true);
    }

    public void PlayTechWin()
    {
        PlaySound(SoundData.TechWin.Reference);
    }

    public void PlayEquipment()
    {
        PlaySound(SoundData.Equipment.Reference); 
    }

    public void PlayRepair()
    {
        PlaySound(SoundData.Repair.Reference); 
    }

    public void PlayCraft()
    {
        PlaySound(SoundData.Craft.Reference); 
    }

    public void PlayDismontle()
    {
        PlaySound(SoundData.Dismantle.Reference);
    }

    public void PlayReward()
    {        
        PlaySound(SoundData.Reward.Reference); 
    }

    public void PlayTouchCube()
    {
        PlaySound(SoundData.TouchCube.Reference); 
    }

    public void PlayOmega()
    {
        PlaySound(SoundData.Omega.Reference);
    }

    public void PlayLifeSeed()
    {
        PlaySound(SoundData.Terraform.Reference); 
    }

    public void PlayWarning()
    {
        PlaySound(SoundData.Warning.Reference);
    }

    public void PlayShocked()
    {
        PlaySound(SoundData.Shocked.Reference);
    }

    public void PlaySpaceTravel()
    {
        PlaySound(SoundData.SpaceTravel.Reference);
    }


    // ========================================================
    // ===============  PLAY MUSIC  ===========================
    // ========================================================
    private void ComputeMusicDuration(AudioClip audioclip)
    {
        // Stores an absolute end time, not a duration, for IsMusicEnded to compare against
        // Time.time.
        _endTimeLastMusic = Time.time+audioclip.length;
    }

    private void PlayGameplayMusic()
    {
        if (Audio.Instance != null)
        {
            Audio.Instance.PlayMusic(SoundData.GameplayMusic, DurationFadeOutMusic);
            // With Ambience requested, CanPlayAmbienceMusic becomes true once this clip is within
            // DurationFadeOutMusic of its end.
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.GameplayMusic);
        }
    }

    private void PlayGameOverMusic()
    {
        // Skips restarting when the game-over clip is already the current music, which also leaves
        // the stored end time unchanged.
        if (Audio.Instance != null && Audio.Instance.CurrentAudioSource.clip != SoundData.GameOverMusic)
        {
            Audio.Instance.PlayMusic(SoundData.GameOverMusic, DurationFadeOutMusic);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.GameOverMusic);
        }
    }

    private void PlayStarMusic()
    {        
        if (Audio.Instance != null)
        {
            // Picks the solar system whose Type matches the player's current star, so each system
            // keeps its own playlist position.
            SolarSystem solarSystem = Data.Instance.SolarSystems
                .Find(x => x.Type ==
                    GameplayManager.Instance.Player.CurrentStar.Type
                );

            solarSystem.CurrentMusicIndex++;
            // Wraps the index, e.g. with 4 tracks index 3 becomes 4, then 0.
            solarSystem.CurrentMusicIndex = solarSystem.CurrentMusicIndex % solarSystem.Playlist.Musics.Length;
            AudioClip nextMusic = solarSystem.Playlist.Musics[solarSystem.CurrentMusicIndex];
            // Cross-fades into the next track, where the other Play methods call PlayMusic.
            Audio.Instance.CrossFade(nextMusic, DurationFadeOutMusic);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(nextMusic);
        }
    }

    private void PlayCinematicMusic()
    {
        if (Audio.Instance != null)
        {
            Audio.Instance.PlayMusic(SoundData.CinematicMusic, DurationFadeOutMusic);
            // NextMusicType is left unchanged here, so leaving the cinematic state depends on
            // IsMusicEnded or on a caller requesting Ambience.
            ComputeMusicDuration(SoundData.CinematicMusic);
        }
    }

    private void PlayAmbienceMusic()
    {
        if (Audio.Instance != null)
        {
            // The only music call here that passes true as the third argument.
            Audio.Instance.PlayMusic(SoundData.AmbienceMusic, DurationFadeOutMusic, true);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.AmbienceMusic);
        }
    }
    private void PlayGardenMusic()
    {
        if (Audio.Instance != null)
        {
            CurrentGardenMusic++;
            CurrentGardenMusic = CurrentGardenMusic % SoundData.GardenPlaylist.Musics.Length;
            Audio.Instance.PlayMusic(SoundData.GardenPlaylist.Musics[CurrentGardenMusic], DurationFadeOutMusic);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.GardenPlaylist.Musics[CurrentGardenMusic]);
        }
    }
    public void PlayEnemiesMusic()
    {
        if (Audio.Instance != null)
        {
            // NextMusicType is left unchanged, as in PlayCinematicMusic.
            Audio.Instance.PlayMusic(SoundData.EnemiesMusic, DurationFadeOutMusic);
            ComputeMusicDuration(SoundData.EnemiesMusic);
        }
    
    }

    /// <summary>
    /// Not tied to any machine state, so it plays only when called directly. It still requests
    /// Ambience afterward.
    /// </summary>
    public void PlayEndingMusic()
    {
        if (Audio.Instance != null)
        {
            Audio.Instance.PlayMusic(SoundData.EndingMusic, DurationFadeOutMusic);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.EndingMusic);
        }
    }

    /// <summary>
    /// Plays a chosen garden track without changing CurrentGardenMusic. Example: index 5 with 3
    /// tracks plays track 2.
    /// </summary>
    public void PlayGardenMusic(int index)
    {
        if (Audio.Instance != null)
        {
            index = index % SoundData.GardenPlaylist.Musics.Length;
            Audio.Instance.PlayMusic(SoundData.GardenPlaylist.Musics[index], DurationFadeOutMusic);
            NextMusicType = MusicType.Ambience;
            ComputeMusicDuration(SoundData.GardenPlaylist.Musics[index]);
        }
    }
}
