/*
 * Moves a penguin enemy in one of four patterns chosen at Init: walk repeatedly to the ball, chase
 * it, or close to within roundRange and then walk to a point set toward or away from the ball.
 * Patterns three and four loop between CheckRange, which chases until the penguin is in range, and
 * MoveToSetPosition, which sends the nav agent to the point from getpositionCall.
 * CheckRemainDistance calls arriveDestinationCall once the agent is within 1 unit of its
 * destination. RemoveAction stops both polling coroutines on death, freeze, flight, interrupt and
 * skill effects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PenguinMove : NormalEnemyMove
{
    public enum PenguinMoveType
    {
        _1,_2,_3,_4
    }

    delegate Vector3 GetPosition();
    public float roundRange;
    public PenguinMoveType moveType;

    /// <summary>
    /// Set by whichever step last started CheckRemainDistance, and decides what happens on arrival.
    /// </summary>
    UnityAction arriveDestinationCall;
    Vector3 destination;
    GetPosition getpositionCall;
    /// <summary>
    /// Blocks re-entry into MoveToSetPosition until the arrival callback clears it.
    /// </summary>
    bool isMoveToDestinationTime;

    #region override method

    public override void Init()
    {
        base.Init();
        arriveDestinationCall = null;
        getpositionCall = null;
        isMoveToDestinationTime = false;
        if(GameGrobal.isGuide)
        {
            moveType = PenguinMoveType._1;
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so values 0 to 3 cover all
            // four patterns.
            moveType = GameManager.main.isFirstTimePlayGame ? PenguinMoveType._2 : (PenguinMoveType)Random.Range(0, System.Enum.GetValues(typeof(PenguinMoveType)).Length);    //如果是第一次進入遊戲，此章的企鵝跟著球走
        }
    }

    public override void Died()
    {
        base.Died();
        StopMove();
        RemoveAction();
    }

    #region 移動
    public override void FreezeComing()
    {
        base.FreezeComing();
        RemoveAction();
    }

    public override void FlyComing()
    {
        base.FlyComing();
        RemoveAction();
    }

    void RemoveAction()
    {
        // Stopping by name only works because both coroutines are started by name.
        StopCoroutine("CheckRange");
        StopCoroutine("CheckRemainDistance");
    }

    Vector3 GetBallAroundPosition()
    {
        // The ball position is flattened to the penguin's height so the direction stays
        // horizontal.
        Vector3 direction = (Helper.ResetVector3Y(GameManager.main.ballInformation.GetPosition(), tra.position.y) - tra.position).normalized;
        return Helper.GetVectorPosition(GameManager.main.ballInformation.GetPosition(), direction, roundRange);
    }

    Vector3 GetReversetDirectionPosition()
    {
        Vector3 direction = (tra.position - Helper.ResetVector3Y(GameManager.main.ballInformation.GetPosition(), tra.position.y)).normalized;
        // Pattern four uses the opposite direction and 1.2 times the radius; for example,
        // roundRange 10 gives 12.
        return Helper.GetVectorPosition(GameManager.main.ballInformation.GetPosition(), direction, roundRange * 1.2f);
    }

    protected override void StartMove()
    {
        // base.StartMove is not called; each pattern starts its own movement here.
        info.SetStartAction(true);
        switch (moveType)
        {
            case PenguinMoveType._1:
                info.AnimationScript().SetWalkEnabled(true);
                MoveType1();
                break;
            case PenguinMoveType._2:
                Chasing();
                break;
            case PenguinMoveType._3:
                getpositionCall = GetBallAroundPosition;
                StartCoroutine("CheckRange");
                break;
            case PenguinMoveType._4:
                getpositionCall = GetReversetDirectionPosition;
                StartCoroutine("CheckRange");
                break;
        }
    }

    void MoveType1()
    {
        if(GameGrobal.isGuide && GameManager.main._guideIndex == 41)
        {
            // During that guide step the penguin walks 10 units along negative x instead of toward
            // the ball.
            _agent.SetDestination(tra.position + new Vector3(-10f, 0f, 0f));
        }
        else
        {
            _agent.SetDestination(GameManager.main.ballInformation.GetPosition());
        }
        // The penguin re-targets on every arrival, so it keeps heading for the ball's latest
        // position.
        arriveDestinationCall = () => 
        {
            MoveType1();
        };
        StartCoroutine("CheckRemainDistance");
    }

    IEnumerator CheckRange()
    {
        while (true)
        {
            yield return new WaitForSeconds(GameGrobal.deltaTime);
            if (!isPause)
            {
                if (Vector3.Distance(tra.position, GameManager.main.ballInformation.GetPosition()) > roundRange)
                {
                    // The isChasing guard keeps the chase from restarting on every poll.
                    if (!isChasing) Chasing();
                }
                else
                {
                    // Polling stops here; the arrival callback set in MoveToSetPosition starts
                    // CheckRange again.
                    MoveToSetPosition(getpositionCall);
                    yield break;
                }
            }
        }
    }

    void MoveToSetPosition(GetPosition getpositionCall)
    {
        if (isMoveToDestinationTime) return;
        isMoveToDestinationTime = true;
        StopMove();
        arriveDestinationCall = () =>
        {
            isMoveToDestinationTime = false;
            StartCoroutine("CheckRange");
        };
        info.AnimationScript().SetWalkEnabled(true);
        // The target point is computed once here and is not updated while the penguin walks.
        _agent.SetDestination(getpositionCall.Invoke());
        StartCoroutine("CheckRemainDistance");
    }

    IEnumerator CheckRemainDistance()
    {
        while(true)
        {
            yield return new WaitForSeconds(GameGrobal.deltaTime);
            if (!isPause)
            {
                // A remaining distance under 1 unit counts as arrival.
                if(_agent.remainingDistance < 1f)
                {
                    arriveDestinationCall();
                    yield break;
                }
            }
        }
    }
    #endregion

    #region 中断
    public override void Interrupt()
    {
        base.Interrupt();
        RemoveAction();
    }
    #endregion

    #region 技能
    public override void TornadoComing()
    {
        base.TornadoComing();
        RemoveAction();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        // Only the arrival callback clears this flag, and it never runs once the coroutines are
        // stopped, so resetting it here lets MoveToSetPosition run again later.
        isMoveToDestinationTime = false;
        RemoveAction();
    }

    public override void BlackHoleDisapperDropOnGround()
    {
        if(!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            // StartMove runs the chosen pattern again from its beginning.
            StartMove();
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        isMoveToDestinationTime = false;
        RemoveAction();
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            StartMove();
        }
    }
    #endregion
    #endregion
}
