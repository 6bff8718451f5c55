using System;
using UnityEngine;

/// <summary>
/// A character state whose stay is a session: callbacks started within it are dropped once the
/// state has been left (or entered again).
/// </summary>
public class StateWithSession : State<CharacterBase>
{
    private int _session;

    public override void OnEnter()
    {
        _session++;
        base.OnEnter();
    }

    public override void OnExit()
    {
        _session++;
        base.OnExit();
    }

    /// <summary>Runs the action after the wait, only if this state's session is still the same.</summary>
    protected Coroutine InvokeAfterCoroutineWithinSession(object wait, Action action)
    {
        int session = _session;
        return this.InvokeAfterCoroutine(wait, () =>
        {
            if (session == _session) action();
        });
    }
}
