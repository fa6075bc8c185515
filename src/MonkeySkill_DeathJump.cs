/*
 * Moves the monkey boss, which is this object's parent, through a delayed arcing jump to a target
 * point and produces the landing effects. Jump faces the target, builds a two-point path over a
 * computed apex, and restarts startJumpInvoke to run StartJump. StartJump spawns the projector tip
 * at the target and runs the path tween, feeding its progress to the tip. On landing it plays a
 * sound, spawns the range damage effect and a particle, and calls actionOver; 0.13 seconds later
 * it fires the bullet screen. Pause and Interrupt reach the pending start, the tween, and the tip
 * while it is still spawned.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class MonkeySkill_DeathJump : MonoBehaviour,DoTimeEvent
{
    public float jumpHeight;
    /// <summary>
    /// Because StartJump uses SetSpeedBased, DOTween reads this value as a speed in units per
    /// second, not a duration.
    /// </summary>
    private float jumpNeedTime = 60;
    public float jumpWaitTime;
    public AnimationCurve jumpCurve;
    private Transform monkey;
    private Tween _jumpTween;
    private Vector3[] _jumpPath;
    private Transform projectorTip;
    private BulletScreen bulletScreen;
    private UnityEngine.Events.UnityAction actionJumpMaxiHeight;
    private UnityEngine.Events.UnityAction actionChange;
    private UnityEngine.Events.UnityAction actionOver;
    private Vector3 projectorDestination;
    private ProjectorTip projectorTipScript;
    private DoInvoke startJumpInvoke;
    void Awake()
    {
        bulletScreen = GetComponentInChildren<BulletScreen>();
        // Moving the parent moves the whole boss along the jump path.
        monkey = transform.parent;
        // jumpWaitTime is read once here, so later changes to the field do not reach this invoke.
        startJumpInvoke = new DoInvoke(this, "StartJump", jumpWaitTime, false, 1);
    }

    public void Jump(Vector3 destination, UnityEngine.Events.UnityAction actionOver)
    {
        monkey.LookAt(destination);

        this.actionOver = actionOver;
        // The apex is jumpHeight above the higher of the two end heights, placed over the
        // midpoint. From (0,0,0) to (10,0,0) with jumpHeight 5, the apex is (5,5,0).
        float maxiHeight = jumpHeight + (monkey.position.y > destination.y ? monkey.position.y : destination.y);
        _jumpPath = new Vector3[] {
            new Vector3((monkey.position.x + destination.x) / 2, maxiHeight, (monkey.position.z + destination.z) / 2), destination
        };
        projectorDestination = destination;
        startJumpInvoke.RestartInvoke(1);
    }
    private void StartJump()
    {
        // The tip is spawned only when the jump actually starts, so a jump interrupted during the
        // wait leaves none.
        projectorTip = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Projector Tip", projectorDestination, Quaternion.identity);
        projectorTipScript = projectorTip.GetComponent<ProjectorTip>();
        projectorTipScript.Init(9.5f);
        _jumpTween = monkey.DOPath(_jumpPath, jumpNeedTime, PathType.CatmullRom, PathMode.Full3D, 5, Color.red).SetEase(jumpCurve).SetSpeedBased(true);
        _jumpTween.OnUpdate(() =>
        {
            projectorTipScript.TweenUpdate(_jumpTween.ElapsedPercentage());
        });
        _jumpTween.OnComplete(() =>
        {
            Singleton<SoundManager>.main.PlaySound("monkey jump on ground",0.03f);
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Spawn("MonkeySkill_Jump_RangeDamage", monkey.position, Quaternion.identity);
            // The particle goes where a downward ray from 10 units above this object lands, and it
            // returns to its pool after 3 seconds.
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn("Monkey_Jump", Helper.GetRaycastPoint(transform.position + Vector3.up * 10, Vector3.down, 9), Quaternion.identity), 3);
            // actionOver runs after the landing effects are spawned; for the monkey it starts the
            // delay before the skill ends.
            actionOver();
            Helper.WaitTimeCall(0.13f, () =>
            {
                bulletScreen.Create(Vector3.forward);
            });
        });
    }
    public void Pause(bool pause)
    {
        _jumpTween.Pause(pause);
        startJumpInvoke.Pause(pause);
        // The tip is touched only while the effect pool still reports it as spawned.
        if (Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(projectorTip))
        {
            projectorTipScript.Pause(pause);
        }
    }

    public void Interrupt()
    {
        startJumpInvoke.CancelInvoke();
        // Killing the tween skips its completion, so no landing effects and no actionOver follow
        // an interrupt.
        if (_jumpTween != null && !_jumpTween.IsComplete())
        {
            _jumpTween.Kill();
        }
        if (Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(projectorTip))
        {
            projectorTipScript.Interrupt();
        }
    }

    public void SetTimeScale(float timeScale)
    {
        _jumpTween.SetTimeScale(timeScale);
    }
}
