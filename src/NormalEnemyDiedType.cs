/// <summary>
/// Enemy death causes; None is 0, so an unset field means no cause.
/// </summary>
public enum NormalEnemyDiedType
{
    None,
    Normal,
    Boom,
    IceRain,
    Freeze,
    Sword,
    BlackHole,
    Virus,
    Rejection
}
