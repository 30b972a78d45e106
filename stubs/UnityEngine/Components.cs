// Engine stand-in: audio and animation components (value holders remembering what was played and set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        /// <summary>Stand-in: the clip given to the last PlayOneShot.</summary>
        public AudioClip lastOneShotClip { get; private set; }

        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) => lastOneShotClip = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShotClip = clip;
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly Dictionary<int, string> m_States = new Dictionary<int, string>();

        /// <summary>Stand-in: the state given to the last Play on layer 0 (null if none).</summary>
        public string LastState => m_States.TryGetValue(0, out string s) ? s : null;
        /// <summary>Stand-in: how many times Play was called (tells a replay of the same state).</summary>
        public int PlayCount { get; private set; }
        /// <summary>Stand-in: true while a trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name) => m_Triggers.Contains(name);

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            PlayCount++;
            m_States[l] = stateName;
        }

        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        /// <summary>Stand-in: whether a parameter of that name was ever set.</summary>
        public bool HasParameter(string name) => m_Parameters.ContainsKey(name);
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void StopPlayback() { }
    }
}
