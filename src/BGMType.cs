/// <summary>
/// Two background music kinds; MAIN is 0, so unset fields read MAIN.
/// </summary>
public enum BGMType
{
    MAIN,
    BATTLE
}
