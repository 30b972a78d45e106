// Stand-in for the Steamworks.NET client: leaderboards kept by the client for the session, found (or created) by name.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private class Leaderboard
		{
			public string Name;
			public int? Score;
		}

		private static readonly List<Leaderboard> s_leaderboards = new List<Leaderboard>();

		/// <summary>The result (LeaderboardFindResult_t) arrives on the next SteamAPI.RunCallbacks.</summary>
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchLeaderboardName))
				return SteamAPICall_t.Invalid;
			int index = s_leaderboards.FindIndex(l => l.Name == pchLeaderboardName);
			if (index < 0)
			{
				s_leaderboards.Add(new Leaderboard { Name = pchLeaderboardName });
				index = s_leaderboards.Count - 1;
			}
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
			result.m_bLeaderboardFound = 1;
			return SteamAPI.QueueResult(result);
		}

		/// <summary>KeepBest keeps the higher of the stored and uploaded scores; ForceUpdate replaces it.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			ulong handle = hSteamLeaderboard.m_SteamLeaderboard;
			if (!SteamAPI.IsInitialized)
				return SteamAPICall_t.Invalid;
			if (handle == 0 || handle > (ulong)s_leaderboards.Count)
			{
				SteamAPI.Warn(1, "UploadLeaderboardScore: invalid leaderboard handle " + handle);
				return SteamAPICall_t.Invalid;
			}
			Leaderboard leaderboard = s_leaderboards[(int)handle - 1];
			bool keepBest = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
			if (!(keepBest && leaderboard.Score.HasValue && leaderboard.Score.Value >= nScore))
				leaderboard.Score = nScore;
			return SteamAPI.NewCall();
		}

		/// <summary>The score stored on the named leaderboard, or null if none was uploaded; for tests.</summary>
		public static int? GetStoredScore(string leaderboardName)
		{
			Leaderboard leaderboard = s_leaderboards.Find(l => l.Name == leaderboardName);
			return leaderboard == null ? null : leaderboard.Score;
		}
	}
}
