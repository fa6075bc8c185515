/*
 * Before falling down, the monkey turns to face the ball, measured at its own height.
 */
using UnityEngine;

public class MonkeyMove : BossMoveNormalAttack
{
    public override void Falldown()
    {
        transform.LookAt(Helper.ResetVector3Y(Singleton<GameManager>.main.ballInformation.GetPosition(), transform.position.y));
        base.Falldown();
    }
}
