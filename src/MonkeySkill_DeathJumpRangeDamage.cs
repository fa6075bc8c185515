/*
 * An expanding damage area. It grows on enable, takes 20 health from the ball when a collider
 * tagged Snow Ball enters it, and returns itself to its pool when growth ends.
 */
using UnityEngine;
public class MonkeySkill_DeathJumpRangeDamage:SizeChangeBall
{
    public override void OnEnable()
    {
        base.OnEnable();
        SizeUp();
    }

    public override void OnTriggerEnter(Collider collider)
    {
        base.OnTriggerEnter(collider);
        if (collider.tag.Equals("Snow Ball"))
        {
            Singleton<GameManager>.main.ballInformation.SetBlood(-20, string.Empty);
        }
    }

    public override void ScaleUpOver()
    {
        base.ScaleUpOver();
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
    }
}
