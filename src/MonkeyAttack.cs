/*
 * Each frame, once the boss has started acting and while it is alive, runs the inherited attack
 * and skill checks for the Monkey types. A landed attack takes 20 from the ball, passing
 * "Monkey_hurt".
 */
using UnityEngine;

public class MonkeyAttack : BossAttackNormal {
	public override void Update()
    {
        base.Update();
        if (info.IsStartAction() && !info.IsDied())
        {
            CheckAttack<MonkeyMove>();
            CheckSkill<MonkeySkill.MonkeySkillType>();
        }

    }

    public override void OnAttackBall()
    {
        base.OnAttackBall();
        Singleton<GameManager>.main.ballInformation.SetBlood(-20, "Monkey_hurt");
    }
}
