/*
 * After 0.1 seconds, saves the real time since startup under "StartTime", flushes PlayerPrefs and
 * loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
	void Start()
	{	
		Invoke("LoadLevel", 0.1f);
	}

	private void LoadLevel()
	{
		PlayerPrefs.SetFloat("StartTime", Time.realtimeSinceStartup);
		PlayerPrefs.Save();

		Application.LoadLevel(Constant.GAME_SCENE);
	}
}
