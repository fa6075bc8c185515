/// <summary>
/// Nine ball states numbered 0 to 8; Normal is 0 and the default.
/// </summary>
public enum BallStateType{
    Normal,
    BeenAttack,
    Invincible,
    Died,
    CantBeenAttack,
    Tornado,
    Rejection,
    Health,
    Dash
}
