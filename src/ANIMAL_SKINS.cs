/// <summary>
/// Four animal skins; DEFAULT is 0, so an unset field reads DEFAULT.
/// </summary>
public enum ANIMAL_SKINS
{
    DEFAULT,
    POLICE,
    ROBOT,
    PIRATE
}
