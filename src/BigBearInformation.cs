/*
 * Keeps the big bear unaffected by black-hole pulls, black-hole disappearance and dizziness until
 * BigBearMove.fallDownOver is true, and disables black-hole checks entirely. The move script must
 * be a BigBearMove for these casts to work.
 */
using UnityEngine;

public class BigBearInformation : NormalEnemyInformation {
    public override void CheckBlackHole()
    {
    }

    public override void BlackHoleEffect()
    {
        if (!(base.MoveScript() as BigBearMove).fallDownOver)
        {
            return;
        }
        base.BlackHoleEffect();
    }

    public override void BlackHoleInsetEffect()
    {
        base.BlackHoleInsetEffect();
    }

    public override void BlackHoleDisapper()
    {
        if (!(base.MoveScript() as BigBearMove).fallDownOver)
        {
            return;
        }
        base.BlackHoleDisapper();
    }

    public override void Dizziness()
    {
        if (!(base.MoveScript() as BigBearMove).fallDownOver)
        {
            return;
        }
        base.Dizziness();
    }
}
