/*
 * Sets up the Steam API once per session and keeps one persistent manager object. Awake removes
 * duplicates, initializes Steam and creates the leaderboard callback holders. OnEnable installs
 * the warning hook, and Update requests the two leaderboards on the first initialized frame.
 * Update also pumps Steam callbacks every frame, which is how the find results reach the handlers
 * that store the leaderboard handles used for score uploads. OnDestroy shuts Steam down only for
 * the registered, initialized instance.
 */
using System;
using System.Text;
using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;
	public static SteamManager Instance
	{
		get
		{
			return SteamManager.s_instance;
		}
	}

	/// <summary>
	/// Static, so it outlasts any single manager. It is set only after SteamAPI.Init succeeds, and
	/// a later Awake that gets past the duplicate check throws.
	/// </summary>
	private static bool s_EverInialized;
	public static bool Initialized
	{
		get
		{
			// True only when an instance exists and its own Init call succeeded.
			return SteamManager.Instance != null && SteamManager.Instance.m_bInitialized;
		}
	}

	private bool m_bInitialized = false;

	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
	/// <summary>
	/// Forwards Steam warning text to the Unity log. The severity is ignored.
	/// </summary>
	private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}

    /// <summary>
    /// Each holder routes one FindLeaderboard result to its handler. Both are created in Awake only
    /// after a successful Init.
    /// </summary>
    private CallResult<LeaderboardFindResult_t> StdLeaderboardFindResult;
    private CallResult<LeaderboardFindResult_t> EasyLeaderboardFindResult;

    private Steamworks.SteamLeaderboard_t _stdLeaderboard;
    private Steamworks.SteamLeaderboard_t _easyLeaderboard;

    void Awake()
	{
		// The first manager wins, and any later copy destroys its own GameObject.
		if (SteamManager.s_instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		SteamManager.s_instance = this;
		if (SteamManager.s_EverInialized)
		{
			throw new Exception("Tried to Initialize the SteamAPI twice in one session!");
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);

		if (!Packsize.Test())
		{
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try
		{
			// Returns true when Steam will relaunch the game itself, so this process quits.
			if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
			{
				Application.Quit();
				return;
			}
		}
		catch (DllNotFoundException e)
		{
			// Without the native library the manager unregisters itself and stays uninitialized,
			// so Update and FindLeaderboards do nothing.
			Debug.LogError("[Steamworks.NET] Could not load steam_api.dll... Ignore steam\n" + e, this);
			SteamManager.s_instance = null;
			m_bInitialized = false;
            return;
		}

		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}

		SteamManager.s_EverInialized = true;
        if (SteamManager.Initialized)
		{
            StdLeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnStdLeaderboardFindResult);
            EasyLeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnEasyLeaderboardFindResult);
        }
    }

    private void OnStdLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // The stored handle is replaced only when Steam reports the board as found. Otherwise the
        // previous handle is kept.
        _stdLeaderboard = (pCallback.m_bLeaderboardFound != 0) ? pCallback.m_hSteamLeaderboard : _stdLeaderboard;
    }

    private void OnEasyLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        _easyLeaderboard = (pCallback.m_bLeaderboardFound != 0) ? pCallback.m_hSteamLeaderboard : _easyLeaderboard;
    }

    public void UploadStdLeaderBoardScore(int score)
    {
        // KeepBest makes Steam keep the player's better score under the board's sort order.
        Steamworks.SteamUserStats.UploadLeaderboardScore(_stdLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
    }

    public void UploadEasyLeaderBoardScore(int score)
    {
        Steamworks.SteamUserStats.UploadLeaderboardScore(_easyLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    void OnEnable()
	{
		if (SteamManager.s_instance == null)
		{
			SteamManager.s_instance = this;
		}
		// The warning hook is installed once, and only after a successful init.
		if (!m_bInitialized)
		{
			return;
		}

		if (m_SteamAPIWarningMessageHook == null)
		{
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}
	}

    // OnDestroy gets called when the application is quitting and the Assembly is unloading.
    void OnDestroy()
	{
		// A destroyed duplicate returns here and leaves the shared Steam session running.
		if (SteamManager.s_instance != this)
		{
			return;
		}

		SteamManager.s_instance = null;

		if (!m_bInitialized)
		{
			return;
		}

		SteamAPI.Shutdown();
	}

    public void FindLeaderboards()
    {
        if (m_bInitialized)
		{
            // Set before the requests so that Update asks only once.
            _leaderboardsRequested = true;

            SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.FindLeaderboard("Best astronauts");
            StdLeaderboardFindResult.Set(hSteamAPICall);
            SteamAPICall_t eSteamAPICall = Steamworks.SteamUserStats.FindLeaderboard("Best Astronauts (Easy)");
            EasyLeaderboardFindResult.Set(eSteamAPICall);
        }
    }

    private bool _leaderboardsRequested = false;

    void Update()
	{
		if (!m_bInitialized)
		{
			return;
		}

        // Leaderboards are requested on the first initialized frame. RunCallbacks then delivers
        // their results on later frames.
        if (!_leaderboardsRequested)
            FindLeaderboards();

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}
}
