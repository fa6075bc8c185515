/*
 * A growing check ball spawned at a lightning target. It carries the bolt, its endpoints and the
 * remaining chain count, and it leaves the pool when its growth ends or its disperse count runs
 * out. The isSpawned flag makes sure Despawn does its work only once per Init, even when both
 * endings happen.
 */
using UnityEngine;

public class ThunderCheckBall : BallSkillSizeChangeBall {
    public int thunderRemainUseTimes;                          //剩余作用次数（闪电蔓延次数）
    public int thunderDisperseTimes;                    //剩余扩散次数（闪电扩散范围次数 2）
    public Transform thunderFrom;
    public Transform thunderTarget;
    public Thunder thunderScript;

    private bool isSpawned;

    public void Init(Thunder thunderScript,Transform thunderFrom, Transform thunderTarget, int activeTimes)
    {
        this.thunderScript = thunderScript;
        this.thunderFrom = thunderFrom;
        this.thunderTarget = thunderTarget;
        // The cast to int drops any fraction of GameGrobal.thunderDisperseNb.
        thunderDisperseTimes = (int)GameGrobal.thunderDisperseNb;
        thunderRemainUseTimes = activeTimes;
        AddTimeEvent();
        // The flag is cleared on every Init, so a reused pooled ball can despawn again.
        isSpawned = false;
        SizeUp();
    }

    /// <summary>
    /// With the default of -1 and a start of 2, the second call reaches 0 and despawns the ball.
    /// </summary>
    public void ReduceTims(int reduce = -1)
    {
        thunderDisperseTimes += reduce;
        if (thunderDisperseTimes <= 0)
        {
            Despawn();
        }
    }

    public override void ScaleUpOver()
    {
        base.ScaleUpOver();
        Despawn();
    }

    private void Despawn()
    {
        if (!isSpawned)
        {
            isSpawned = true;
            RemoveTimeEvent();
            _selfCollider.enabled = false;
            Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
        }
    }
}
