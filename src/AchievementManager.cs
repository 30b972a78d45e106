using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance;					// Instance of class to call it from other script

	void OnEnable ()
	{
		Instance = this;
	}

	public void UnlockAchievement(AchievementType achievementType)
	{
		// Find returns null when the type has no entry, and ach.GoogleID would then throw.
		Achievement ach = Data.Instance.Achievements.Find(a => a.Type == achievementType);
		// Google Play games
		if (Android_GooglePlayGamesManager.Instance != null)
		{
			// Reports 100, meaning the achievement is fully unlocked; only Google Play is handled.
			Android_GooglePlayGamesManager.Instance.UnlockAchievement(ach.GoogleID, 100);
		}
	}
}
