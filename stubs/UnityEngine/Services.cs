// Engine stand-in: attributes, Social (UnityEngine.SocialPlatforms), Unity Analytics and the Standard Assets image effects.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            /// <summary>
            /// This always succeeds at once and calls back with true. In Unity, the social platform
            /// decides, and authentication may fail.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        static LocalUser s_LocalUser = new LocalUser();

        /// <summary>Stand-in: every ReportProgress call as (achievement id, progress).</summary>
        public static readonly List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();

        public static ILocalUser localUser => s_LocalUser;

        /// <summary>A new start: signed out, nothing reported.</summary>
        internal static void Reset()
        {
            s_LocalUser = new LocalUser();
            ReportedProgress.Clear();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Nothing is sent to a platform; each call is only recorded and reported as a success.
            ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI() => Console.Out.WriteLine("Social.ShowAchievementsUI");
    }

    // Standard Assets image effects: plain holders of their settings.

    public class PostEffectsBase : MonoBehaviour { }

    public class ColorCorrectionCurves : PostEffectsBase
    {
        public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public float saturation = 1f;
        public bool updateTextures = true;

        /// <summary>
        /// This builds no lookup textures from the curves, unlike the Standard Assets effect; it
        /// only clears updateTextures.
        /// </summary>
        public void UpdateParameters() => updateTextures = false;
    }

    public class TiltShiftHdr : PostEffectsBase { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine.Cloud.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class UnityAnalytics
    {
        /// <summary>Stand-in: every CustomEvent sent, as (name, data).</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        static string s_AppId;

        public static AnalyticsResult StartSDK(string appId)
        {
            s_AppId = appId;
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // No data leaves the process: the event is recorded and printed, and the result only
            // reflects whether StartSDK was called.
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            var parts = new List<string>();
            if (eventData != null)
                foreach (var pair in eventData) parts.Add(pair.Key + "=" + pair.Value);
            Console.Out.WriteLine("Analytics " + customEventName + " " + string.Join(", ", parts));
            return s_AppId == null ? AnalyticsResult.NotInitialized : AnalyticsResult.Ok;
        }
    }
}
