// Stand-in for the Steamworks.NET client: CallResult, which receives the result of one API call handle.
namespace Steamworks
{
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;
		private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { m_Func = func };
		}

		/// <summary>Waits on this handle instead of any earlier one.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				m_Func = func;
			if (m_hAPICall.m_SteamAPICall != 0)
				SteamAPI.CallResults.Remove(m_hAPICall.m_SteamAPICall);
			m_hAPICall = hAPICall;
			if (hAPICall.m_SteamAPICall == 0)
				return;
			SteamAPI.CallResults[hAPICall.m_SteamAPICall] = (result, ioFailure) =>
			{
				m_hAPICall = SteamAPICall_t.Invalid;
				if (m_Func != null)
					m_Func((T)result, ioFailure);
			};
		}
	}
}
