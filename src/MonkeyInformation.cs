/*
 * Monkey boss presentation hooks. The name step shows boss UI slot 0 and the monkey boss view. The
 * show step turns on every banana prop, and the start of the attack turns the props off and hides
 * that UI again.
 */
using UnityEngine;

public class MonkeyInformation : BossInformation
{
    public GameObject[] bossShowBanana;
    public override void InitInfo(EnemyInfo info)
    {
        base.InitInfo(info);
    }

    public void SetBossShowBananaActive(bool active)
    {
        for (int i = 0; i < bossShowBanana.Length; i++)
        {
            bossShowBanana[i].SetActive(active);
        }
    }

    public override void BossShowName()
    {
        base.BossShowName();
        Singleton<ShowBossName>.main.ShowBossUI(0, true);
        Singleton<BossPresentation>.main.EnableBossView(BOSS_TYPE.MONKEY);
    }

    public override void BossStartShow()
    {
        base.BossStartShow();
        SetBossShowBananaActive(true);
    }

    public override void BossStartAttack()
    {
        base.BossStartAttack();
        SetBossShowBananaActive(false);
        Singleton<ShowBossName>.main.ShowBossUI(0, false);
    }
}
