/*
 * Elephant boss controller: on top of BossInformation, it shows a ball object during the intro,
 * opens the name UI and the mammoth boss view when the name is shown, and closes the UI once
 * attacks start. Dash speed is set to 10 on every InitInfo, with a freeze version at half that.
 */
using UnityEngine;

public class ElephantInformation : BossInformation
{
    public GameObject bossShowBall;
    public float dashSpeed;
    public float dashFreezeSpeed;

    public override void InitInfo(EnemyInfo info)
    {
        base.InitInfo(info);
        dashSpeed = 10f;
        dashFreezeSpeed = dashSpeed / 2;
    }
    public void SetBossShowBallActive(bool active)
    {
        bossShowBall.SetActive(active);
    }
    public override void BossStartShow()
    {
        base.BossStartShow();
        SetBossShowBallActive(true);
    }

    public override void BossShowName()
    {
        base.BossShowName();
        Singleton<ShowBossName>.main.ShowBossUI(1, true);
        Singleton<BossPresentation>.main.EnableBossView(BOSS_TYPE.MAMMOTH);
    }
    public override void BossStartAttack()
    {
        base.BossStartAttack();
        Singleton<ShowBossName>.main.ShowBossUI(1, false);
    }

    void SetShowballParticle()
    {
        // Spawns the spawn particle 1.5 units below the show ball's first child and despawns it
        // with an argument of 3, then hides the ball.
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn
        (Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).
                Spawn("ElephantSpawnFX", bossShowBall.transform.GetChild(0).position - Vector3.up * 1.5f,
                Quaternion.identity), 3f);
        SetBossShowBallActive(false);
    }

}
