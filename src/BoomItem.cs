/*
 * Blast area spawned by Boom's explosion. It grows on enable, takes boomCost blood from enemies
 * and bosses, takes 20 from the ball on a Snow Ball collider, and calls EatEgg(2) on eggs. When
 * growth ends, it restarts skill cooling and despawns.
 */
using UnityEngine;

public class BoomItem : BallSkillSizeChangeBall
{
	protected override void OnEnable ()
	{
		base.OnEnable ();
        AddTimeEvent();
        SizeUp ();
	}

	public override void OnTriggerEnter (Collider collider)
	{
        base.OnTriggerEnter(collider);
		if (collider.tag.Equals ("Normal_Enemy")) {
			EnemyInformation enemyScript = collider.GetComponent<EnemyInformation> ();
								(enemyScript.BloodScript () as NormalEnemyBlood).SetBlood(-GameGrobal.boomCost, NormalEnemyDiedType.Boom);
		} else if (collider.tag.Equals ("Boss")) {
			EnemyInformation enemyScript = collider.GetComponent<EnemyInformation> ();
            enemyScript.BloodScript().SetBlood(-GameGrobal.boomCost);
        }
        else if (collider.tag.Equals ("Snow Ball"))
        {
            //ball blood -20
            Singleton<GameManager> .main.ballInformation.SetBlood (-20, string.Empty);
        }
        else if (collider.tag.Equals("ChickenEgg"))
        {
            Egg egg = collider.GetComponent<Egg>();
            egg.EatEgg(2);
        }
    }

    public override void ScaleUpOver()
    {
        base.ScaleUpOver();
        RemoveTimeEvent();
        // needCreate is true with no wait, so a new skill pick and the button cooldowns are
        // scheduled at once.
        Singleton<BallSkillManager>.main.StartCooling(true);
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
    }
}
