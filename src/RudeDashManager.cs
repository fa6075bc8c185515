/*
 * Runs the dash skill. Dash adds the Dash state to the ball, switches dash mode on in its
 * BallMoveHedgehog mover and starts the IDash coroutine, which pushes the ball every
 * GameGrobal.deltaTime seconds. DashOver undoes all three steps. The state check at the top of
 * each method makes a repeated launch or a repeated end do nothing. The ball information is
 * fetched from GameManager on first use and cached.
 */
using UnityEngine;
using System.Collections;

public class RudeDashManager : Singleton<RudeDashManager> {

    public float force;
    private BallInformation ballInformation;

    public void LaunchRudeDash()
    {
        Dash();
    }

    private void Dash()
    {
        if (Singleton<BallState>.main.ContainState(BallStateType.Dash))
        {
            return;
        }
        Singleton<BallState>.main.AddState(BallStateType.Dash);
        (GetBallInformation().ballMove as BallMoveHedgehog).SetDashEnabled(true);
        StartCoroutine("IDash");
    }

    public void DashOver()
    {
        if (!Singleton<BallState>.main.ContainState(BallStateType.Dash))
        {
            return;
        }
        Singleton<BallState>.main.RemoveState(BallStateType.Dash);
        (GetBallInformation().ballMove as BallMoveHedgehog).SetDashEnabled(false);
        StopCoroutine("IDash");
    }

    private IEnumerator IDash() {
        // The direction is taken once, when the coroutine starts, so the dash keeps that heading
        // for as long as the loop runs.
        Vector3 dashDirection = Helper.ResetVector3Y(GetBallInformation().ballMove.GetFaceDirection(),0f);
        while (true)
        {
            Debug.DrawRay(GetBallInformation().GetPosition(), dashDirection * 10f, Color.black);
            GetBallInformation().ballMove.Dash(dashDirection, force);
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    private BallInformation GetBallInformation()
    {
        if (ballInformation == null)
        {
            ballInformation = Singleton<GameManager>.main.ballInformation;
        }
        return ballInformation;
    }
}
