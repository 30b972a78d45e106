/*
 * Mobile intro sequence. It keeps the screen awake, fades out the current music and plays a
 * full-screen movie that input can cancel. One second later it starts the title music and loads
 * the game choice scene.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneVideoMobile : MonoBehaviour 
{
    public AudioClip TitleMusic;
	// Use this for initialization
	void Start ()
    {
		StartCoroutine(PlayMovie());
	}

    IEnumerator PlayMovie()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Audio.Instance.StopMusic (0.5f);
        yield return new WaitForSeconds(0.5f);
        Handheld.PlayFullScreenMovie("OUTTHERE_OMEGA_INGAME_v2d_30ips_480.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        yield return new WaitForSeconds(1);
        LoadGame();
    }
	
	public void LoadGame()
	{
        PlayMusic();
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}

    private void PlayMusic()
    {
        if (Audio.Instance != null)
        {
            Audio.Instance.PlayMusic(TitleMusic, 2.0f, true);
        }
    }
}
