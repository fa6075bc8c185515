/*
 * Drives a fox enemy that periodically burrows underground and resurfaces near the ball. After
 * StartMove, checkDigHoleInvoke runs CheckDigHole, which digs at once when the fox is at least
 * releaseSkillRange from the ball and otherwise polls until it is. DigAction stops walking and
 * plays the dig animation, DigHole sinks the fox and marks a random exit point, and OutHole raises
 * it there and resumes the chase. _isSkillTime stays set for the whole burrow, and while it is set
 * the tornado, black hole and dizziness reactions return early. Freeze, death and interrupt cancel
 * both invokes, the polling coroutine and the tween.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class FoxMove : NormalEnemyMove
{
    /// <summary>
    /// True from DigAction until the OutHole landing tween finishes; it also stops DigAction from
    /// starting a second burrow.
    /// </summary>
    public bool _isSkillTime;
    Tween foxActionTween;
    Transform holeTip;
    Vector3 _outHoleTargetPosition;
    DoInvoke checkDigHoleInvoke;
    DoInvoke outHoleInvoke;
    /// <summary>
    /// Burrow distances in world units and tween times in seconds: digging goes up 8 and then down
    /// 18, so the fox ends 10 below where it started.
    /// </summary>
    float digUpHeight = 8f;
    float digDownHeight = 18f;
    float outUpHeight = 5f;
    float digUpTime = 0.45f;
    float digDownTime = 0.6f;
    float outUpTime = 0.4f;
    float outDownTime = 0.4f;

    float skillInterval = 15f;
    float skillActionWaitTime = 0.5f;
    float releaseSkillRange = 15f;

    #region override method

    public override void Init()
    {
        base.Init();
        _isSkillTime = false;
        // The invokes are given the method names as strings, so these strings must stay in sync
        // with CheckDigHole and OutHole.
        checkDigHoleInvoke = new DoInvoke(this, "CheckDigHole", skillInterval, false, 1f);
        outHoleInvoke = new DoInvoke(this, "OutHole", skillActionWaitTime, false, 1f);
    }

    #region 移动
    public override void FreezeComing()
    {
        base.FreezeComing();
        checkDigHoleInvoke.CancelInvoke(false);
        outHoleInvoke.CancelInvoke(false);
        // Stopping by name only affects coroutines started by name, which is how CheckDigHole
        // starts DigHoleRange.
        StopCoroutine("DigHoleRange");
    }

    public override void Died()
    {
        base.Died();
        DiedAction();
    }

    protected override void StartMove()
    {
        base.StartMove();
        checkDigHoleInvoke.RestartInvoke(1f);
    }
    #endregion

    #region 技能
    void CheckDigHole()
    {
        // Near the ball the dig is postponed: at 12 units the fox keeps chasing while DigHoleRange
        // waits, and at 15 or more it digs right away.
        if (Vector3.Distance(tra.position, GameManager.main.ballInformation.GetPosition()) < releaseSkillRange)
        {
            StartCoroutine("DigHoleRange");
        }
        else
        {
            DigAction();
        }
    }
    IEnumerator DigHoleRange()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Distance is not checked while paused, so a pause cannot set off a dig.
            if (!isPause)
            {
                if (Vector3.Distance(tra.position, GameManager.main.ballInformation.GetPosition()) >= releaseSkillRange)
                {
                    DigAction();
                    yield break;
                }
            }
        }
    }
    void DigAction()
    {
        // Ignores the call while a burrow is already in progress.
        if (_isSkillTime) return;
        _isSkillTime = true;
        // Freeze effect, nav agent and walking are all switched off, so only the tweens move the
        // fox until OutHole turns them back on.
        info.EffectScript().SetFreezeEnabled(false);
        SetAgentEnable(false);
        info.AnimationScript().SetWalkEnabled(false);
        StopMove();
        info.AnimationScript().SetTriggerAnimation("Dig Hole");
        // Clears any leftover exit marker before DigHole spawns a new one.
        DespawnHoleTip();
    }
    void DigHole()
    {
        // The downward DOMove is built inside the upward tween's OnComplete so it starts from the
        // raised position. foxActionTween always holds the stage that is running, which Pause and
        // DiedAction rely on.
        foxActionTween = tra.DOMove(tra.position + (Vector3.up * digUpHeight), digUpTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            foxActionTween = tra.DOMove(tra.position - (Vector3.up * digDownHeight), digDownTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                // The exit point is the ball's ground position plus a random XZ offset inside a
                // 15-unit circle. For example, an offset of (3, -4) moves it 3 along x and -4
                // along z, and the marker floats 0.3 above it.
                Vector2 randomPos = Random.insideUnitCircle * 15f;
                _outHoleTargetPosition = GameManager.main.ballInformation.GetGroundPosition();
                _outHoleTargetPosition.x += randomPos.x;
                _outHoleTargetPosition.z += randomPos.y;
                holeTip = GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Fox Hole Tip", _outHoleTargetPosition + (Vector3.up * 0.3f), Quaternion.identity);
                outHoleInvoke.RestartInvoke(1f);
            });
        });
    }
    void OutHole()
    {
        DespawnHoleTip();
        // The fox starts 5 below the exit point, rises to 5 above it in outUpTime, then drops onto
        // it in outDownTime.
        tra.position = _outHoleTargetPosition - (Vector3.up * 5f);
        info.AnimationScript().SetTriggerAnimation("Out Hole");
        foxActionTween = tra.DOMove(_outHoleTargetPosition + (Vector3.up * outUpHeight), outUpTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            foxActionTween = tra.DOMove(_outHoleTargetPosition, outDownTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                _isSkillTime = false;
                // If a black hole is active on landing, the fox is handed to the black hole effect
                // and does not resume the chase or reschedule the next dig.
                if (BlackHoleManager.main.isBlackHoleTime)
                {
                    info.BlackHoleEffect();
                }
                else
                {
                    checkDigHoleInvoke.RestartInvoke(1f);
                    SetAgentEnable(true);
                    Chasing();
                }
                // The freeze effect is re-enabled in both branches.
                info.EffectScript().SetFreezeEnabled(true);
            });
        });
    }
    void DespawnHoleTip()
    {
        // The IsSpawned check lets DigAction, OutHole and DiedAction all call this even when no
        // marker exists.
        if (GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(holeTip))
        {
            GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(holeTip);
        }
    }

    #endregion

    #region 暂停
    public override void Pause(bool pause)
    {
        base.Pause(pause);
        checkDigHoleInvoke.Pause(pause);
        outHoleInvoke.Pause(pause);
        // Only an unfinished tween is toggled; a completed one is left alone.
        if (foxActionTween != null)
        {
            if (!foxActionTween.IsComplete())
            {
                if (pause)
                {
                    foxActionTween.Pause();
                }
                else
                {
                    foxActionTween.Play();
                }
            }
        }
    }
    #endregion

    #region 中断
    public override void Interrupt()
    {
        base.Interrupt();
        DiedAction();
    }

    void DiedAction()
    {
        DespawnHoleTip();
        // Kill(false) stops the tween without jumping to its end, so OnComplete callbacks that
        // would spawn a marker or resume the chase never run.
        if (foxActionTween != null) { if (!foxActionTween.IsComplete()) { foxActionTween.Kill(false); } }
        checkDigHoleInvoke.CancelInvoke(false);
        outHoleInvoke.CancelInvoke(false);
        StopCoroutine("DigHoleRange");
    }
    #endregion

    #region 技能
    public override void TornadoComing()
    {
        // Tornado is ignored while burrowing, because the nav agent is off and the fox is partway
        // through a tween.
        if (_isSkillTime) return;
        base.TornadoComing();
        checkDigHoleInvoke.CancelInvoke(false);
        outHoleInvoke.CancelInvoke(false);
        StopCoroutine("DigHoleRange");
    }

    public override void BlackHoleEffect()
    {
        if (_isSkillTime) return;
        base.BlackHoleEffect();
        foxActionTween.Interrupt(false);
        checkDigHoleInvoke.CancelInvoke(false);
        outHoleInvoke.CancelInvoke(false);
        StopCoroutine("DigHoleRange");
    }

    public override void BlackHoleDisapperDropOnGround()
    {
        // A fox that died while lifted stays where it is; otherwise StartMove resumes movement and
        // also reschedules the dig check.
        if(!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            StartMove();
        }
    }

    public override void Dizziness()
    {
        if (_isSkillTime) return;
        base.Dizziness();
        foxActionTween.Interrupt(false);
        checkDigHoleInvoke.CancelInvoke(false);
        outHoleInvoke.CancelInvoke(false);
        StopCoroutine("DigHoleRange");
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
