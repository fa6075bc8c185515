/// <summary>
/// Twelve enemy states numbered 0 to 11; Idle is 0 and the default.
/// </summary>
public enum NormalEnemyState
{
    Idle,
    Wander,
    Escape,
    Chase,
    Freeze,
    Died,
    Attack,
    Tornado,
    BlackHoleFly,
    BlackHoleInset,
    Dizziness,   
    Thunder,  
}
