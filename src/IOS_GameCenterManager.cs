using UnityEngine;

/// <summary>
/// Signs the player in to Game Center through the Social API.
/// </summary>
public class IOS_GameCenterManager : MonoBehaviour
{
	public static IOS_GameCenterManager Instance;		// Instance of class to call it from other script

	void OnEnable ()
	{
		Instance = this;
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			Debug.Log("Game Center authentication: " + (success ? "succeeded" : "failed"));
		});
	}
}
