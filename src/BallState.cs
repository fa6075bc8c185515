/*
 * The ball's current states (BallStateType): each is held at most once. Skills and the ball add and
 * remove them; enemies and buttons ask ContainState before they act on the ball.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallState : Singleton<BallState>
{
    private List<BallStateType> states = new List<BallStateType>();

    public void AddState(BallStateType state)
    {
        if (!states.Contains(state))
        {
            states.Add(state);
        }
    }

    public void RemoveState(BallStateType state)
    {
        states.Remove(state);
    }

    public bool ContainState(BallStateType state)
    {
        return states.Contains(state);
    }
}
