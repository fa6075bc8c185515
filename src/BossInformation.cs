/*
 * Central controller for a boss: it reads per-boss speeds, registers the boss and runs a scripted
 * intro before letting the boss fight. InitInfo parses the speeds, calls Init and then
 * BossStartShow, which locks player control and moves the camera. BossShowName later pans the
 * camera and, after a tween and a wait, restores control and calls BossStartAttack one second on,
 * which starts ball chasing and sets _startAction. Lifecycle events such as skills, falldown,
 * black hole and dizziness update the shared state list and are passed on to each boss component.
 */
using UnityEngine;
using DG.Tweening;

public class BossInformation : EnemyInformation, IBoss
{
    public Transform cameraFollow;
    public Transform cameraLookAt;
    /// <summary>
    /// walkSpeed and runSpeed are the current values that BossMoveNormalAttack and ElephantSkill
    /// apply to the agent. The normal and freeze copies below are what SetDefaultSpeed and
    /// SetFreezeSpeed copy into them.
    /// </summary>
    [HideInInspector]
    public float walkSpeed;
    [HideInInspector]
    public float runSpeed;
    [HideInInspector]
    public float freezeWalkSpeed;
    [HideInInspector]
    public float freezeRunSpeed;
    [HideInInspector]
    public float normalWalkSpeed;
    [HideInInspector]
    public float normalRunSpeed;
    protected BossSkill bossSkill;
    protected BossAttack bossAttack;
    /// <summary>
    /// Set by HurtBall; if it is still false when the boss dies, Died pays the boss bonus.
    /// </summary>
    bool hurtBall;
    DoInvoke thunderStateRemoveInvoke;
    Thunder thunderScript;

    protected override void Awake()
    {
        base.Awake();
        bossSkill = GetComponent<BossSkill>();
        bossAttack = GetComponent<BossAttack>();
        // Invoker that calls RemoveThunder by name; Thunder restarts it each time a thunder hit
        // lands.
        thunderStateRemoveInvoke = new DoInvoke(this, "RemoveThunder", 0.8f, false, 1f);
    }
    public BossSkill BossSkillScript()
    {
        return bossSkill;
    }
    public BossAttack BossAttackScript()
    {
        return bossAttack;
    }
    public override void InitInfo(EnemyInfo info)
    {
        base.InitInfo(info);
        Singleton<GameData>.main.AddBoss(gameObject);
        hurtBall = false;
        enemyInfo = info;
        // moveSpeed must hold at least two comma-separated numbers, walk first and run second;
        // with fewer entries, speed[1] throws IndexOutOfRangeException.
        string[] speed = info.moveSpeed.Split(new char[] { ',' });
        // Invariant culture keeps "." as the decimal point whatever the device locale. For example
        // "2.5,5" gives walk 2.5 and run 5, so the freeze speeds below become 1.25 and 2.5.
        walkSpeed = float.Parse(speed[0], System.Globalization.CultureInfo.InvariantCulture);
        runSpeed = float.Parse(speed[1], System.Globalization.CultureInfo.InvariantCulture);
        normalWalkSpeed = walkSpeed;
        normalRunSpeed = runSpeed;
        freezeWalkSpeed = walkSpeed / 2;
        freezeRunSpeed = runSpeed / 2;
        // This name forms the timer key "Boss Show ..." that BossStartShow passes to the camera
        // move and BossShowName removes, so both depend on this value.
        specialName = string.Format("Boss Name {0}", Singleton<GameManager>.main.GetSpecialName());
        // Stored before Init so that code reading GetOriginalSpeed, such as BossMove.Init, starts
        // the agent at walk speed.
        MoveScript().SetOriginalSpeed(walkSpeed);
        Init();
        BossStartShow();
    }
    public override void Init()
    {
        // Resets the state list to Normal alone, dropping states such as Died or Falldown left
        // from an earlier run, before the base, attack and skill scripts initialize.
        stateList.Clear();
        AddState(BossState.Normal);
        base.Init();
        bossSkill.Init();
        bossAttack.Init();
    }

    public virtual void BossStartShow()
    {
        // Player control stays off until the delayed callback in BossShowName turns it back on.
        Singleton<GameSetting>.main.SetControlEnable(false);
        gameAnimation.SetTriggerAnimation("Show");
        Singleton<GameCamera>.main.Move(Singleton<GameCamera>.main.GetCamera(), cameraLookAt, cameraFollow, null, string.Format("Boss Show {0}", specialName));
    }

    public virtual void BossShowName()
    {
        // Stays true through the whole name presentation; BossStartAttack clears it.
        Singleton<GameManager>.main.bossShowNameUIClose = true;
        Singleton<MyTimer>.main.RemoveAction(string.Format("Boss Show {0}", specialName));
        // A near-zero animator speed all but freezes the current pose; BossStartAttack sets the
        // speed back to 1.
        gameAnimation.SetAnimatorSpeed(0.000001f);
        // Slides the camera 3 units along its own right direction over 1 second, using only the x
        // coordinate of that target.
        Tweener moveX = Singleton<GameCamera>.main.GetCamera().DOMoveX((Singleton<GameCamera>.main.GetCamera().position + Singleton<GameCamera>.main.GetCamera().right * 3f).x, 1f);
        moveX.OnComplete(delegate ()
        {
            Helper.WaitTimeCall(2, delegate ()
            {
                Singleton<BossPresentation>.main.DisableBossView();
                Singleton<GameCamera>.main.CameraFollowBall();
                Singleton<GameManager>.main.StartCountTime();
                Singleton<BallSkillManager>.main.StartCooling(false, 0f);
                Singleton<GameSetting>.main.SetControlEnable(true);
                // Unity's Invoke calls BossStartAttack by name one second later.
                Invoke("BossStartAttack", 1f);
            });
        });
    }
    public virtual void BossStartAttack()
    {
        // Clears the presentation flag, lets the move script chase the ball, restores normal
        // animation speed and marks the boss as started, which CanAction requires.
        Singleton<GameManager>.main.bossShowNameUIClose = false;
        (gameMove as BossMove).CanFindball(true);
        gameAnimation.SetAnimatorSpeed(1f);
        _startAction = true;
    }
    public override void Died()
    {
        SetStartAction(false);
        // The bonus, based on the boss's maximum blood, is paid only when the boss never hurt the
        // ball.
        if (!hurtBall)
        {
            Singleton<ScoreManager>.main.BossBonus(BloodScript().maxiBlood);
        }
        Singleton<GameData>.main.RemoveBoss(gameObject);
        Singleton<GameManager>.main.DestroyEnemy(enemyInfo);
        // Ends any active thunder state and interrupts its thunder skill before the base death
        // handling runs.
        RemoveThunder();
        base.Died();
        bossAttack.Died();
        bossSkill.Died();
    }
    public void RemoveTimeEvent()
    {
        bossAttack.RemoveTimeEvent();
        Singleton<GameManager>.main.RemoveTimeEvent<BossInformation>(this);
    }
    public virtual void SkillOver()
    {
        // The Skill state is removed before the components clean up. LaunchSkill does not add it;
        // ElephantSkill.SkillTime does.
        RemoveState(BossState.Skill);
        (gameAnimation as BossAnimation).SkillOver();
        (gameBlood as BossBlood).SkillOver();
        (gameBody as BossBody).SkillOver();
        (gameEffect as BossEffect).SkillOver();
        (gameLocation as BossLocation).SkillOver();
        (gameMove as BossMove).SkillOver();
        bossAttack.SkillOver();
        bossSkill.SkillOver();
    }

    /// <summary>
    /// Forwards the skill to every boss component. Each component must be of its Boss type, because
    /// a failed as cast gives null and the call then throws.
    /// </summary>
    public virtual void LaunchSkill(System.Enum type)
    {
        (gameAnimation as BossAnimation).LaunchSkill(type);
        (gameBlood as BossBlood).LaunchSkill(type);
        (gameBody as BossBody).LaunchSkill(type);
        (gameEffect as BossEffect).LaunchSkill(type);
        (gameLocation as BossLocation).LaunchSkill(type);
        (gameMove as BossMove).LaunchSkill(type);
        bossAttack.LaunchSkill(type);
        bossSkill.LaunchSkill(type);
    }

    public virtual void ResumeMove()
    {
        (gameAnimation as BossAnimation).ResumeMove();
        (gameBlood as BossBlood).ResumeMove();
        (gameBody as BossBody).ResumeMove();
        (gameEffect as BossEffect).ResumeMove();
        (gameLocation as BossLocation).ResumeMove();
        (gameMove as BossMove).ResumeMove();
        bossAttack.ResumeMove();
        bossSkill.ResumeMove();
    }
    public virtual void Falldown()
    {
        // Falldown is added before the components are told, and FalldownOver removes it only after
        // them, so every component sees the state throughout; ElephantSkill checks it to refuse
        // new skills.
        AddState(BossState.Falldown);
        (gameAnimation as BossAnimation).Falldown();
        (gameBlood as BossBlood).Falldown();
        (gameBody as BossBody).Falldown();
        (gameEffect as BossEffect).Falldown();
        (gameLocation as BossLocation).Falldown();
        (gameMove as BossMove).Falldown();
        bossAttack.Falldown();
        bossSkill.Falldown();
    }
    public virtual void FalldownOver()
    {
        (gameAnimation as BossAnimation).FalldownOver();
        (gameBlood as BossBlood).FalldownOver();
        (gameBody as BossBody).FalldownOver();
        (gameEffect as BossEffect).FalldownOver();
        (gameLocation as BossLocation).FalldownOver();
        (gameMove as BossMove).FalldownOver();
        bossAttack.FalldownOver();
        bossSkill.FalldownOver();
        RemoveState(BossState.Falldown);
    }
    public Vector3 GetCenterPosition()
    {
        // Lifts the pivot by a quarter of the agent height; an agent height of 4 gives a point 1
        // unit above the boss's position.
        return transform.position + Vector3.up * gameMove.GetAgent().height / 4f;
    }
    public override bool IsDied()
    {
        return ContainsState(BossState.Died);
    }
    // A boss leaves at the end of its death sequence: BossAnimation puts it back in the pool.
    public override void DespawnSelf(int times, float waitTime) { }
    public bool CanAction()
    {
        // True only when the boss is neither dead nor fallen down and has finished its intro.
        return !ContainsState(BossState.Died) && !ContainsState(BossState.Falldown) && _startAction;
    }
    /// <summary>
    /// These change only the stored speeds. The agent picks them up when something applies them
    /// again, such as SetRunState or DashOver.
    /// </summary>
    public void SetFreezeSpeed()
    {
        walkSpeed = freezeWalkSpeed;
        runSpeed = freezeRunSpeed;
    }
    public void SetDefaultSpeed()
    {
        walkSpeed = normalWalkSpeed;
        runSpeed = normalRunSpeed;
    }
    public void HurtBall()
    {
        hurtBall = true;
    }
    public override void Pause(bool pause)
    {
        base.Pause(pause);
        bossAttack.Pause(pause);
        bossSkill.Pause(pause);
    }
    public override void Interrupt()
    {
        base.Interrupt();
        bossAttack.Interrupt();
        bossSkill.Interrupt();
    }

    public override void BlackHoleEffect()
    {
        // Black-hole effects are ignored while IsStartAction is false.
        if (!IsStartAction())
        {
            return;
        }
        // The navigation agent stays off while the boss is pulled away and is switched back on in
        // BlackHoleDisapper; the BlackHoleFly state marks that interval.
        MoveScript().SetAgentEnable(false);
        AddState(BossState.BlackHoleFly);
        base.BlackHoleEffect();
        bossAttack.BlackHoleEffect();
        bossSkill.BlackHoleEffect();
    }
    public override void BlackHoleInsetEffect()
    {
        if (!IsStartAction())
        {
            return;
        }
        base.BlackHoleInsetEffect();
    }
    public override void BlackHoleDisapper()
    {
        if (!IsStartAction())
        {
            return;
        }
        MoveScript().SetAgentEnable(true);
        RemoveState(BossState.BlackHoleFly);
        base.BlackHoleDisapper();
        bossAttack.BlackHoleDisapper();
        bossSkill.BlackHoleDisapper();
    }
    public override void Dizziness()
    {
        base.Dizziness();
        // Either DizzinessInterrupt or DizzinessOver removes this state again.
        AddState(BossState.Dizziness);
        bossAttack.Dizziness();
        bossSkill.Dizziness();
    }
    public override void DizzinessOnGround()
    {
        base.DizzinessOnGround();
        bossSkill.DizzinessOnGround();
    }
    public override void DizzinessInterrupt()
    {
        base.DizzinessInterrupt();
        RemoveState(BossState.Dizziness);
        bossAttack.DizzinessInterrupt();
        bossSkill.DizzinessInterrupt();
    }
    public override void DizzinessOver()
    {
        base.DizzinessOver();
        RemoveState(BossState.Dizziness);
        bossAttack.DizzinessOver();
        bossSkill.DizzinessOver();
    }
    public void Thunder(Thunder thunderScript)
    {
        AddState(BossState.Thunder);
        this.thunderScript = thunderScript;
        // Restarts the invoker that calls RemoveThunder, then takes the thunder cost off the
        // boss's blood as a negative amount.
        thunderStateRemoveInvoke.RestartInvoke(1f);
        (BloodScript() as BossBlood).SetBlood(-GameGrobal.thunderCost);
    }
    void RemoveThunder()
    {
        // Acts only while the Thunder state is present, so a later call from Died or from the
        // invoker does nothing; thunderScript is the one stored by the latest Thunder call.
        if (ContainsState(BossState.Thunder))
        {
            RemoveState(BossState.Thunder);
            thunderScript.InterruptSkill();
        }
    }
}
