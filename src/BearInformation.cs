/*
 * A bear ignores black-hole pull, black-hole vanish and dizziness until its BearMove reports
 * fallDownOver. CheckBlackHole is empty, so a bear spawned during black-hole time gets no effect.
 */
using UnityEngine;

public class BearInformation : NormalEnemyInformation
{
    public override void CheckBlackHole()
    {
    
    }

    public override void BlackHoleEffect()
    {
        if (!(MoveScript() as BearMove).fallDownOver) return;

        base.BlackHoleEffect();


    }
    public override void BlackHoleInsetEffect()
    {
        base.BlackHoleInsetEffect();

    }

    public override void BlackHoleDisapper()
    {
        if (!(MoveScript() as BearMove).fallDownOver) return;

        base.BlackHoleDisapper();

    }
    public override void Dizziness()
    {
        if (!(MoveScript() as BearMove).fallDownOver) return;

        base.Dizziness();
    }
}
