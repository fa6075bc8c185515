/*
 * Pooled area effect that starts growing when enabled and hits whatever enters its trigger: normal
 * enemies and bosses lose beenAttackAOECost blood, and eggs get EatEgg(2). When growth ends, it
 * leaves the time-event list and despawns.
 */
using UnityEngine;

public class BeenAttackAOE : BallSkillSizeChangeBall
{
    protected override void OnEnable()
    {
        base.OnEnable();
        AddTimeEvent();
        SizeUp();
    }

	public override void OnTriggerEnter(Collider collider)
	{
        base.OnTriggerEnter(collider);
		if (collider.tag.Equals ("Normal_Enemy")) {
			// Normal enemies are cast to NormalEnemyBlood so the hit is recorded with the Normal
			// death type.
			EnemyInformation enemyScript = collider.GetComponent<EnemyInformation> ();
            (enemyScript.BloodScript() as NormalEnemyBlood).SetBlood(-GameGrobal.beenAttackAOECost, NormalEnemyDiedType.Normal);
		} else if (collider.tag.Equals("Boss"))
        {
			EnemyInformation enemyScript = collider.GetComponent<EnemyInformation> ();
            enemyScript.BloodScript().SetBlood(-GameGrobal.beenAttackAOECost);
        } else if (collider.tag.Equals("ChickenEgg"))
        {
            Egg egg = collider.GetComponent<Egg>();
            egg.EatEgg(2);
        }
	}

    public override void ScaleUpOver()
    {
        base.ScaleUpOver();
        RemoveTimeEvent();
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
    }
}
