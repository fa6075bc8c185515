/// <summary>
/// Enemy movement that, after a black hole drop or dizziness ends, starts moving again only if it
/// is still alive.
/// </summary>
public class LittleChickenMove : NormalEnemyMove
{
    public override void BlackHoleDisapperDropOnGround()
    {
        if (!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            StartMove();
        }
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            StartMove();
        }
    }
}
