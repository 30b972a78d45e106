using System;
using System.Collections.Generic;

/// <summary>
/// States with actions and transitions taken when their condition is true. Update takes the first
/// true transition of the current state, else of those from any state, then runs the current
/// state's update. A transition from any state never re-enters the current state; one from a state
/// to itself does.
/// </summary>
public class StateMachine
{
    public string Name;
    /// <summary>
    /// Setting it runs no action.
    /// </summary>
    public ActionState CurrentState;

    private readonly List<KeyValuePair<ActionState, Func<bool>>> _anyStateTransitions = new List<KeyValuePair<ActionState, Func<bool>>>();

    public StateMachine(string name)
    {
        Name = name;
    }

    public ActionState AddActionState(string name, Action onEnter, Action onUpdate, Action onExit)
    {
        return new ActionState(name, onEnter, onUpdate, onExit);
    }

    public void AddTransition(ActionState from, ActionState to, Func<bool> condition)
    {
        from.Transitions.Add(new KeyValuePair<ActionState, Func<bool>>(to, condition));
    }

    /// <summary>
    /// A transition from any state.
    /// </summary>
    public void AddTransition(ActionState to, Func<bool> condition)
    {
        _anyStateTransitions.Add(new KeyValuePair<ActionState, Func<bool>>(to, condition));
    }

    public void Update()
    {
        ActionState next = null;
        foreach (KeyValuePair<ActionState, Func<bool>> transition in CurrentState.Transitions)
        {
            if (transition.Value())
            {
                next = transition.Key;
                break;
            }
        }
        if (next == null)
        {
            foreach (KeyValuePair<ActionState, Func<bool>> transition in _anyStateTransitions)
            {
                if (transition.Key != CurrentState && transition.Value())
                {
                    next = transition.Key;
                    break;
                }
            }
        }
        if (next != null)
        {
            if (CurrentState.OnExit != null)
            {
                CurrentState.OnExit();
            }
            CurrentState = next;
            if (next.OnEnter != null)
            {
                next.OnEnter();
            }
        }
        if (CurrentState.OnUpdate != null)
        {
            CurrentState.OnUpdate();
        }
    }
}
