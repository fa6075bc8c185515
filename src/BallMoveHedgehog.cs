/*
 * The hedgehog ball's moving: while its dash is on (RudeDashManager), the player's pushes are
 * ignored and the dash speed is not held to the rolling speed; when the dash ends the ball is
 * held to it again.
 */
using UnityEngine;

public class BallMoveHedgehog : BallMove
{
    private bool _dashEnabled;

    public void SetDashEnabled(bool enabled)
    {
        _dashEnabled = enabled;
    }

    public override void Push(Vector3 direction, float force)
    {
        if (_dashEnabled)
        {
            return;
        }
        base.Push(direction, force);
    }

    protected override bool SpeedLimited()
    {
        return !_dashEnabled;
    }
}
