/*
 * Grows as soon as it is enabled and returns itself to its pool when growing ends.
 */
using UnityEngine;

public class Virus :BallSkillSizeChangeBall {

    protected override void OnEnable()
    {
        base.OnEnable();
        SizeUp();
    }

    public override void ScaleUpOver()
    {
        base.ScaleUpOver();
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
    }
}
