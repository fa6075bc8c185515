/*
 * While a collider tagged Boss stays in the trigger, takes GameGrobal.tornadoCost blood from it at
 * most once every 0.1 s; all bosses share this one timer.
 */
using UnityEngine;

public class Tornado : MonoBehaviour {
    private float lastAttackBossTime;
    private float attackBossRating = 0.1f;

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Boss") && Time.time - lastAttackBossTime > attackBossRating)
        {
            lastAttackBossTime = Time.time;
            EnemyInformation bossInformation = collider.GetComponent<EnemyInformation>();
            bossInformation.BloodScript().SetBlood(-GameGrobal.tornadoCost);
        }

    }
}
