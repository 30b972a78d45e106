using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The events of the game's animations: when the animator beside it plays a state or gets a
/// trigger, the method is called on the target once the animation would reach it. The engine's
/// animator only holds values, so the host fires what the clips would.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
    [Serializable]
    public class AnimationEvent
    {
        public string On;
        public float Delay;
        public Component Target;
        public string Method;
        public string OddStepMethod;
        public int Step = -1;
        public object Argument;
    }

    public List<AnimationEvent> Events = new List<AnimationEvent>();

    private Animator _animator;
    private int _playCount;
    private readonly List<KeyValuePair<float, AnimationEvent>> _pending = new List<KeyValuePair<float, AnimationEvent>>();

    /// <summary>
    /// With oddStepMethod, that method is called instead while the animator's Step is odd; with a
    /// step, only the clip of that Step fires it; the argument goes to the method.
    /// </summary>
    public static void On(Component animator, string stateOrTrigger, float delay, Component target, string method, string oddStepMethod = null, int step = -1, object argument = null)
    {
        AnimationEvents events = animator.GetComponent<AnimationEvents>() ?? animator.gameObject.AddComponent<AnimationEvents>();
        events.Events.Add(new AnimationEvent { On = stateOrTrigger, Delay = delay, Target = target, Method = method, OddStepMethod = oddStepMethod, Step = step, Argument = argument });
    }

    private void LateUpdate()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        string state = _animator.LastState;
        bool played = _animator.PlayCount != _playCount;
        _playCount = _animator.PlayCount;
        foreach (AnimationEvent animationEvent in Events)
        {
            if (((played && animationEvent.On == state) || _animator.IsTriggerSet(animationEvent.On)) && (animationEvent.Step < 0 || _animator.GetInteger("Step") == animationEvent.Step))
            {
                _pending.Add(new KeyValuePair<float, AnimationEvent>(Time.time + animationEvent.Delay, animationEvent));
            }
        }
        foreach (AnimationEvent animationEvent in Events)
        {
            _animator.ResetTrigger(animationEvent.On);
        }
        for (int i = 0; i < _pending.Count; i++)
        {
            if (_pending[i].Key <= Time.time)
            {
                AnimationEvent animationEvent = _pending[i].Value;
                _pending.RemoveAt(i--);
                if (animationEvent.Target)
                {
                    bool odd = animationEvent.OddStepMethod != null && _animator.GetInteger("Step") % 2 == 1;
                    animationEvent.Target.SendMessage(odd ? animationEvent.OddStepMethod : animationEvent.Method, animationEvent.Argument, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
