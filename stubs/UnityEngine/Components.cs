// Engine stand-in: audio and animation components (value holders remembering what was played and set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => m_Playing;
        /// <summary>Stand-in: the clip given to the last PlayOneShot.</summary>
        public AudioClip lastOneShotClip { get; private set; }

        public void Play() => m_Playing = true;
        public void Play(ulong delay) => m_Playing = true;
        public void PlayDelayed(float delay) => m_Playing = true;
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        public void UnPause() => m_Playing = clip != null;
        public void PlayOneShot(AudioClip clip) => lastOneShotClip = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShotClip = clip;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool legacy { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name) => m_Name != null && (m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name));
        public int fullPathHash => Animator.StringToHash(m_Name ?? "");
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int nameHash => fullPathHash;
        public float normalizedTime => m_NormalizedTime;
        public float length => 1f;
        public float speed => 1f;
        public bool loop => false;
        public bool IsTag(string tag) => false;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly Dictionary<int, string> m_States = new Dictionary<int, string>();
        readonly Dictionary<int, float> m_StateTimes = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => gameObject.activeInHierarchy;
        public int layerCount => 1;

        /// <summary>Stand-in: the state given to the last Play/CrossFade on layer 0 (null if none).</summary>
        public string LastState => m_States.TryGetValue(0, out string s) ? s : null;
        /// <summary>Stand-in: true while a trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name) => m_Triggers.Contains(name);

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            m_States[l] = stateName;
            m_StateTimes[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            m_Name = m_States.TryGetValue(layerIndex, out string s) ? s : null,
            m_NormalizedTime = m_StateTimes.TryGetValue(layerIndex, out float t) ? t : 0f
        };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;

        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void SetTrigger(int id) => m_Triggers.Add(id.ToString());
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        public void ResetTrigger(int id) => m_Triggers.Remove(id.ToString());
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_Parameters[name] = value;
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void StopPlayback() { }
        public void StartPlayback() { }
        public void Rebind() { m_Parameters.Clear(); m_Triggers.Clear(); m_States.Clear(); }
        public void Update(float deltaTime) { }
    }
}
