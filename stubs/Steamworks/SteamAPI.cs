// Stand-in for the Steamworks.NET client: a running Steam client (init, callback pump, overlay, language, warning hook).
using System;
using System.Collections.Generic;
using System.Text;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool IsInitialized;
		private static readonly List<Action> s_pendingResults = new List<Action>();
		private static ulong s_lastCall;

		/// <summary>The client is running and the game was started through it: no relaunch.</summary>
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return false;
		}

		public static bool Init()
		{
			IsInitialized = true;
			return true;
		}

		/// <summary>Delivers the call results completed since the previous call.</summary>
		public static void RunCallbacks()
		{
			if (!IsInitialized)
				return;
			Action[] results = s_pendingResults.ToArray();
			s_pendingResults.Clear();
			foreach (Action deliver in results)
				deliver();
		}

		public static void Shutdown()
		{
			IsInitialized = false;
			s_pendingResults.Clear();
			CallResults.Clear();
		}

		/// <summary>Issues a call handle whose result reaches its CallResult on the next RunCallbacks.</summary>
		internal static SteamAPICall_t QueueResult<T>(T result)
		{
			SteamAPICall_t call = NewCall();
			s_pendingResults.Add(() =>
			{
				Action<object, bool> handler;
				if (CallResults.TryGetValue(call.m_SteamAPICall, out handler))
				{
					CallResults.Remove(call.m_SteamAPICall);
					handler(result, false);
				}
			});
			return call;
		}

		/// <summary>Issues a call handle with no result to deliver.</summary>
		internal static SteamAPICall_t NewCall()
		{
			return new SteamAPICall_t(++s_lastCall);
		}

		/// <summary>The CallResult waiting on each call handle.</summary>
		internal static readonly Dictionary<ulong, Action<object, bool>> CallResults = new Dictionary<ulong, Action<object, bool>>();

		internal static void Warn(int severity, string message)
		{
			if (SteamClient.WarningMessageHook != null)
				SteamClient.WarningMessageHook(severity, new StringBuilder(message));
		}
	}

	public static class Packsize
	{
		public static bool Test() { return true; }
	}

	public static class DllCheck
	{
		public static bool Test() { return true; }
	}

	public static class SteamClient
	{
		internal static SteamAPIWarningMessageHook_t WarningMessageHook;

		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			WarningMessageHook = pFunction;
		}
	}

	public static class SteamApps
	{
		/// <summary>Setting: the game language chosen in the Steam client.</summary>
		public static string CurrentGameLanguage = "english";

		public static string GetCurrentGameLanguage()
		{
			return CurrentGameLanguage;
		}
	}

	public static class SteamFriends
	{
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			Console.WriteLine("[Steam overlay] web page: " + pchURL);
		}

		public static void ActivateGameOverlay(string pchDialog)
		{
			Console.WriteLine("[Steam overlay] dialog: " + pchDialog);
		}
	}
}
