using System;
using System.Collections.Generic;

/// <summary>
/// A state of a StateMachine: actions run on entering, on each update and on leaving (each may be
/// null), and the transitions that leave it.
/// </summary>
public class ActionState
{
    public string Name;
    public Action OnEnter;
    public Action OnUpdate;
    public Action OnExit;
    public List<KeyValuePair<ActionState, Func<bool>>> Transitions = new List<KeyValuePair<ActionState, Func<bool>>>();

    public ActionState(string name, Action onEnter, Action onUpdate, Action onExit)
    {
        Name = name;
        OnEnter = onEnter;
        OnUpdate = onUpdate;
        OnExit = onExit;
    }
}
