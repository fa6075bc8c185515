/*
 * Boss movement: while _canFindBall is set, Update sends the navigation agent to the ball's
 * position every frame. CanFindball refuses to turn chasing on once the boss is dead. The
 * falldown, black-hole and dizziness handlers stop chasing, and their matching end handlers turn
 * it back on. After a black hole, a tween drops the boss to the ground before chasing and local
 * display resume.
 */
using UnityEngine;
using DG.Tweening;
using System;

public abstract class BossMove : EnemyMove, IBoss
{
    public bool _canFindBall;
    Tween blackHoleDisapperTween;

    public override void Init()
    {
        base.Init();
        _canFindBall = false;
        FreezePosition(false);
        FreezeRotation(false);
        SetAgentEnable(true);
        // The agent starts at the original speed, which BossInformation.InitInfo sets to the walk
        // speed.
        SetAgentSpeed(GetOriginalSpeed());
    }
    public override void Died()
    {
        CanFindball(false);
        // ResetPath drops the current destination so the dead boss stops before its agent is
        // disabled.
        _agent.ResetPath();
        SetAgentEnable(false);
    }

    public virtual void LaunchSkill(Enum type)
    {

    }

    public virtual void SkillOver()
    {

    }

    public virtual void ResumeMove()
    {
        if (!info.IsDied())
        {
            CanFindball(true);
        }
    }

    public void Move(Vector3 destination)
    {
        _agent.SetDestination(destination);
    }
    public void CanFindball(bool enabled)
    {
        // Enabling is refused for a dead boss, while disabling always goes through.
        if (enabled)
        {
            if (info.IsDied())
            {
                return;
            }
            _canFindBall = enabled;
        }
        else {
            _canFindBall = enabled;
        }
    }

    void Update()
    {
        if (_canFindBall)
        {
            Move(Singleton<GameManager>.main.ballInformation.GetPosition());
        }
    }

    public virtual void Falldown()
    {
        CanFindball(false);
        FreezePosition(true);
        FreezeRotation(true);
    }

    public virtual void FalldownOver()
    {
        CanFindball(true);
        FreezeRotation(false);
        FreezePosition(false);
    }
    public override void Interrupt()
    {
        // Empties the boss skill list; ElephantSkill.Init is where entries are added again.
        base.Interrupt();
        (info as BossInformation).BossSkillScript().skillsDetail.Clear();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        CanFindball(false);
        GetAgent().ResetPath();
        GetAgent().velocity = Vector3.zero;
        FreezePosition(false);
        info.LocationScript().SetLocalDisplay(false);
    }
    public override void BlackHoleDisapper()
    {
        base.BlackHoleDisapper();
        var point = Helper.GetRaycastPoint(tra.position, Vector3.down, 9);
        // SetSpeedBased makes 20 a speed in units per second rather than a duration. On arrival,
        // chasing and local display come back.
        blackHoleDisapperTween = tra.DOMove(point, 20f).SetSpeedBased(true).OnComplete(BlackHoleDisapperDropOnGround);
    }
    /// <summary>
    /// The agent is not enabled here because BossInformation.BlackHoleDisapper has already enabled
    /// it.
    /// </summary>
    public virtual void BlackHoleDisapperDropOnGround()
    {
        CanFindball(true);
        info.LocationScript().SetLocalDisplay(true);
    }
    public virtual void BlackHoleInsetOverOnGround()
    {
        SetAgentEnable(true);
        CanFindball(true);
        info.LocationScript().SetLocalDisplay(true);
    }
    public override void Dizziness()
    {
        base.Dizziness();
        CanFindball(false);
        GetAgent().ResetPath();
        GetAgent().velocity = Vector3.zero;
        FreezePosition(false);
        FreezeRotation(false);
    }
    public override void DizzinessOver()
    {
        base.DizzinessOver();
        SetAgentEnable(true);
        CanFindball(true);
    }
}
