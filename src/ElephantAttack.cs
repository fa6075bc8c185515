/*
 * Each frame, once the boss has started acting and while it is alive, runs the inherited attack
 * and skill checks for the Elephant types. A landed attack takes 20 from the ball's blood.
 */
using UnityEngine;

public class ElephantAttack : BossAttackNormal {
    public override void Update()
    {
        base.Update();
        if (info.IsStartAction() && !info.IsDied())
        {
            CheckAttack<ElephantMove>();
            CheckSkill<ElephantSkill.ElephantSkillType>();
        }
    }
    public override void OnAttackBall()
    {
        base.OnAttackBall();
        Singleton<GameManager>.main.ballInformation.SetBlood(-20, string.Empty);
    }
}
