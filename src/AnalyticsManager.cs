/*
 * Sends Unity Analytics custom events: a StartGame event with the local date and time when the
 * component starts, and a GameDuration event when it is disabled or the application quits. EndGame
 * subtracts the time stored by StartGame, and the quitting flag keeps a quit from reporting the
 * duration twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager Instance;
	private float _startGameTime;
	private bool _isQuitting;

	private void OnEnable ()
	{
		Instance = this;
	}

	void Start ()
	{
		UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");

		StartGame();
	}

	public void Analytics(string eventName, string key, object value)
	{
		UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, ComputeValues(key, value));
	}

	public void Analytics(string eventName, IDictionary<string, object> eventData)
	{
		UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, eventData);
	}

	public void StartGame()
	{
		_startGameTime = Time.time;

		Dictionary<string, object> startGameInfo = new Dictionary<string, object>();
		startGameInfo.Add("Year", System.DateTime.Now.Year);
		startGameInfo.Add("Month", System.DateTime.Now.Month);
		startGameInfo.Add("Day", System.DateTime.Now.Day);
		startGameInfo.Add("Hour", System.DateTime.Now.Hour);
		startGameInfo.Add("Minute", System.DateTime.Now.Minute);
		startGameInfo.Add("DayOfWeek", System.DateTime.Now.DayOfWeek.ToString());
		Analytics("StartGame", startGameInfo);
	}

	public void EndGame()
	{
		// Seconds since StartGame are cut to a whole number; 5400 seconds gives Days 0, Hours 1,
		// Minutes 30 and TotalHours 1.5.
		double gameDuration		= Time.time - _startGameTime;
		System.TimeSpan t		= new System.TimeSpan(0, 0, (int)gameDuration);

		Dictionary<string, object> endGameInfo = new Dictionary<string, object>();
		endGameInfo.Add("Days", t.Days);
		endGameInfo.Add("Hours", t.Hours);
		endGameInfo.Add("Minutes", t.Minutes);
		endGameInfo.Add("TotalHours", t.TotalHours);
		Analytics("GameDuration", endGameInfo);
	}

	private void OnDisable()
	{
		// A quit sends GameDuration from OnApplicationQuit, before the objects are disabled.
		if (!_isQuitting)
		{
			EndGame();
		}
	}

	private void OnApplicationQuit()
	{
		_isQuitting = true;
		EndGame();
	}

	/// <summary>
	/// Wraps one key and value in a one-entry dictionary for the single-value Analytics overload.
	/// </summary>
	private Dictionary<string, object> ComputeValues(string key, object value)
	{
		Dictionary<string, object> data		= new Dictionary<string, object>();
		data.Add(key, value);
		return data;
	}
}
