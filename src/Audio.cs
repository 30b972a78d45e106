/*
 * Persistent singleton that plays music through the AudioSources on its object and cross-fades
 * between two of them. CrossFade flips CurrentMusicIndex between 0 and 1 and starts the new clip
 * at zero volume. Update then ramps the old source down and the new one up over the fade time.
 * When the fade ends, it stops the old source and sets the new one to full music volume. Volume
 * and mute follow GameplayManager's parameters throughout.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public static Audio Instance;

    public AudioSource CurrentAudioSource
    {
        get
        {
            return AudioSources[CurrentMusicIndex];
        }
    }

    public int CurrentMusicIndex;
    public AudioSource[] AudioSources;

    private float _startTimeFadeOut;
    private float _durationFadeOut;
    /// <summary>
    /// This starts true so that no finishing step runs before the first CrossFade. CrossFade clears
    /// it, and Update's final branch sets it again exactly once.
    /// </summary>
    private bool _isUpdated = true;

    void Awake ()
    {
        // The first instance survives scene loads and starts the first source. Later copies
        // destroy their own object.
        if (Instance == null)
        {
            Instance = this;

            DontDestroyOnLoad(this);

            AudioSources = GetComponents<AudioSource>();
            AudioSources[0].Play();
        }
        else if (this != Instance) Destroy(gameObject);
    }

    void Update()
    {
        if (_startTimeFadeOut + _durationFadeOut > Time.time)
        {
            // percent runs from 0 to 1 across the fade. For example, 1 second into a 2 second fade
            // gives 0.5, so both sources play at half volume.
            float percent = (Time.time - _startTimeFadeOut) / _durationFadeOut;
            // Abs(index - 1) maps 1 to 0 and 0 to 1, so the pairing works with sources 0 and 1
            // only.
            int previousIndex = Mathf.Abs(CurrentMusicIndex - 1);
            AudioSources[previousIndex].volume = GameplayManager.Instance.Parameters.MusicVolume * (1 - percent);
            AudioSources[CurrentMusicIndex].volume = GameplayManager.Instance.Parameters.MusicVolume * percent;

            AudioSources[previousIndex].mute = !GameplayManager.Instance.Parameters.MusicState;
            AudioSources[CurrentMusicIndex].mute = !GameplayManager.Instance.Parameters.MusicState;
        }
        else if (!_isUpdated)
        {
            _isUpdated = true;
            int previousIndex = Mathf.Abs(CurrentMusicIndex - 1);
            AudioSources[previousIndex].volume = 0f;
            AudioSources[previousIndex].Stop();
            AudioSources[CurrentMusicIndex].volume = GameplayManager.Instance.Parameters.MusicVolume;

            AudioSources[previousIndex].mute = !GameplayManager.Instance.Parameters.MusicState;
            AudioSources[CurrentMusicIndex].mute = !GameplayManager.Instance.Parameters.MusicState;
        }
    }

    public void CrossFade(AudioClip audioClip, float durationFadeOut)
    {
        _isUpdated = false;
        _durationFadeOut = durationFadeOut;
        _startTimeFadeOut = Time.time;

        CurrentMusicIndex = Mathf.Abs(CurrentMusicIndex - 1);

        // With a null clip the index still flips, so the current track fades out while the other
        // source keeps whatever clip and play state it had.
        if (audioClip != null)
        {
            AudioSources[CurrentMusicIndex].volume = 0f;
            AudioSources[CurrentMusicIndex].clip = audioClip;
            AudioSources[CurrentMusicIndex].Play();
        }
    }

    public void PlayMusic(AudioClip audioClip, float durationCrossFade, bool loop = false)
    {
        CrossFade(audioClip, durationCrossFade);
        // loop is set after CrossFade so that it lands on the newly selected source.
        AudioSources[CurrentMusicIndex].loop = loop;
    }

    public void StopMusic()
    {
        // The default fade-out lasts 2 seconds.
        CrossFade(null, 2);
    }

    public void StopMusic(float crossFade)
    {
        CrossFade(null, crossFade);
    }
}
