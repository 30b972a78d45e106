/*
 * On launch, loads the main menu in the background and fades in. After a quit from the menu, it
 * only plays the fade-out, and a key press then quits.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
	public Animator Animator;

	private AsyncOperation _async;
	public bool canSkip;

	private void Start ()
	{
		if (GameplayManager.Instance != null && GameplayManager.Instance.Parameters.IsQuitting)
		{
			Animator.Play("FadeSplashScreen_Out");
		}
		else
		{
			StartCoroutine(LoadMainMenu());
		}
	}

	private IEnumerator LoadMainMenu()
	{
		PlayerPrefs.SetFloat("StartTime", Time.realtimeSinceStartup);
		PlayerPrefs.Save();
		_async							= Application.LoadLevelAsync(Constant.MAIN_MENU_SCENE);
		_async.allowSceneActivation		= false;

		// With allowSceneActivation false, Unity stops progress at 0.9, so this waits until
		// loading is nearly done without activating the menu.
		while (_async.progress < 0.8f)
		{
			yield return new WaitForSeconds(0.1f);
		}
			
		Animator.Play("FadeSplashScreen_In");
	}

	private void ShowMainMenu()
	{
		_async.allowSceneActivation		= true;
	}

	private void Update ()
	{
		if (Input.anyKey && canSkip)
		{
			canSkip = false;
			if (GameplayManager.Instance == null)
			{
				Animator.StopPlayback();
				ShowMainMenu();
			}
			else
			{
				Application.Quit();
			}
		}
	}
}
