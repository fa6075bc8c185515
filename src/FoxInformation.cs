using UnityEngine;

public class FoxInformation : NormalEnemyInformation {

    /// <summary>
    /// Makes the fox ignore black-hole pulls, black-hole disappearance and dizziness while
    /// FoxMove._isSkillTime is true; otherwise every effect defers to the base class. The move
    /// script must be a FoxMove.
    /// </summary>
    public override void BlackHoleEffect()
    {
        if ((base.MoveScript() as FoxMove)._isSkillTime)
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
        if ((base.MoveScript() as FoxMove)._isSkillTime)
        {
            return;
        }
        base.BlackHoleDisapper();
    }

    public override void Dizziness()
    {
        if ((base.MoveScript() as FoxMove)._isSkillTime)
        {
            return;
        }
        base.Dizziness();
    }
}
