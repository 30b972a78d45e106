// Stand-in for Soomla Profile: a sign-in and posting service that answers at once through ProfileEvents.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
	public enum Provider
	{
		FACEBOOK,
		GOOGLE,
		TWITTER,
	}

	/// <summary>A class, so handlers can be given no action type (null).</summary>
	public sealed class SocialActionType
	{
		public static readonly SocialActionType UPLOAD_IMAGE = new SocialActionType("UPLOAD_IMAGE");

		private readonly string _name;
		private SocialActionType(string name) { _name = name; }
		public override string ToString() { return _name; }
	}

	public class UserProfile
	{
	}

	public static class ProfileEvents
	{
		public static event Action<UserProfile, string> OnLoginFinished;
		public static event Action<Provider, string, string> OnLoginFailed;
		public static event Action<Provider, string> OnAddAppRequestFailed;
		public static event Action<Provider, SocialActionType, string> OnSocialActionStarted;
		public static event Action<Provider, SocialActionType, string> OnSocialActionFinished;
		public static event Action<Provider, SocialActionType, string> OnSocialActionCancelled;
		public static event Action<Provider, SocialActionType, string, string> OnSocialActionFailed;

		internal static void LoginFinished(UserProfile profile, string payload) { if (OnLoginFinished != null) OnLoginFinished(profile, payload); }
		internal static void LoginFailed(Provider provider, string message, string payload) { if (OnLoginFailed != null) OnLoginFailed(provider, message, payload); }
		internal static void SocialActionStarted(Provider provider, SocialActionType action, string payload) { if (OnSocialActionStarted != null) OnSocialActionStarted(provider, action, payload); }
		internal static void SocialActionFinished(Provider provider, SocialActionType action, string payload) { if (OnSocialActionFinished != null) OnSocialActionFinished(provider, action, payload); }
		internal static void SocialActionFailed(Provider provider, SocialActionType action, string message, string payload) { if (OnSocialActionFailed != null) OnSocialActionFailed(provider, action, message, payload); }
	}

	public static class SoomlaProfile
	{
		/// <summary>The last message posted; for tests.</summary>
		public static string LastPostedMessage;

		private static bool s_initialized;
		private static readonly Dictionary<Provider, UserProfile> s_loggedIn = new Dictionary<Provider, UserProfile>();

		public static void Initialize()
		{
			s_initialized = true;
		}

		/// <summary>Signs in to the provider; OnLoginFinished carries the user's profile.</summary>
		public static void Login(Provider provider, string payload = "")
		{
			if (!s_initialized)
			{
				ProfileEvents.LoginFailed(provider, "SoomlaProfile is not initialized", payload);
				return;
			}
			UserProfile profile;
			if (!s_loggedIn.TryGetValue(provider, out profile))
			{
				profile = new UserProfile();
				s_loggedIn[provider] = profile;
			}
			// Soomla's Login goes through the provider's own sign-in and reports later; this stub
			// reports success at once with an empty profile and needs no network.
			ProfileEvents.LoginFinished(profile, payload);
		}

		/// <summary>Posts the image with the message; fails when not signed in to the provider.</summary>
		public static void UploadImage(Provider provider, string message, string fileName, Texture2D tex2D, string payload = "")
		{
			if (!s_initialized || !s_loggedIn.ContainsKey(provider))
			{
				ProfileEvents.SocialActionFailed(provider, SocialActionType.UPLOAD_IMAGE, "Not logged in to " + provider, payload);
				return;
			}
			// Soomla uploads the image to the provider; this stub ignores the texture, only prints
			// the file name and message, and keeps the message in LastPostedMessage.
			ProfileEvents.SocialActionStarted(provider, SocialActionType.UPLOAD_IMAGE, payload);
			LastPostedMessage = message;
			Console.WriteLine("[" + provider + "] posted " + fileName + ": " + message);
			ProfileEvents.SocialActionFinished(provider, SocialActionType.UPLOAD_IMAGE, payload);
		}
	}
}
