/*
 * Loads the loading scene 0.3 seconds after this scene starts.
 */
using UnityEngine;

public class GameChoice : MonoBehaviour
{
	void Start()
	{
		Invoke("LoadLevel", 0.3f);
	}
	
	private void LoadLevel()
	{		
		Application.LoadLevel(Constant.LOADING_SCENE);
	}
}
