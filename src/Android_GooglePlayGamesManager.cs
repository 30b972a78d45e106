using UnityEngine;

/// <summary>
/// Signs the player in to Google Play Games and reports achievements through the Social API.
/// </summary>
public class Android_GooglePlayGamesManager : MonoBehaviour
{
	public static Android_GooglePlayGamesManager Instance;		// Instance of class to call it from other script

	void OnEnable ()
	{
		Instance = this;
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			Debug.Log("Google Play Games authentication: " + (success ? "succeeded" : "failed"));
		});
	}

	/// <summary>
	/// Progress is a percentage; 100 unlocks the achievement. When the player is not signed in,
	/// sign-in comes first and the report follows only if it succeeds.
	/// </summary>
	public void UnlockAchievement(string achievementId, float progress)
	{
		if (Social.localUser.authenticated)
		{
			ReportProgress(achievementId, progress);
			return;
		}

		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				ReportProgress(achievementId, progress);
			}
		});
	}

	private void ReportProgress(string achievementId, float progress)
	{
		Social.ReportProgress(achievementId, progress, (bool success) =>
		{
			if (!success)
			{
				Debug.LogWarning("Google Play Games could not report achievement " + achievementId);
			}
		});
	}
}
