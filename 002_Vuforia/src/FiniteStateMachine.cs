using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu states; switching hides the current state's GUI elements and shows the new one's.
/// </summary>
public class FiniteStateMachine : MonoBehaviour
{
    // The first state is current from the start, without entering it: the scene starts in its look.
    [SerializeField]
    private List<State> _states = new List<State>();

    private State _currentState;

    void Awake()
    {
        if (_states.Count > 0)
        {
            _currentState = _states[0];
        }
    }

    public State getCurrentState()
    {
        return _currentState;
    }

    public State GetStateFromString(string name)
    {
        foreach (State state in _states)
        {
            if (state.name == name)
            {
                return state;
            }
        }
        return null;
    }

    public bool IsCurrentState(string name)
    {
        return _currentState != null && _currentState.name == name;
    }

    // No state takes an argument; callers pass null.
    public void SwitchState(string name, object argument)
    {
        SwitchState(name);
    }

    public void SwitchState(string name)
    {
        State next = GetStateFromString(name);
        if (next == null)
        {
            MyDebug.LogError("There is no state " + name);
            return;
        }
        if (next == _currentState)
        {
            return;
        }

        MyDebug.Log("SwitchState: " + _currentState + " -> " + next);
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = next;
        _currentState.Enter();
    }
}
