/// <summary>
/// Skin categories, animal or ball; Animal is 0 and the default value.
/// </summary>
public enum SKIN_TYPE
{
    Animal,
    Ball,
}
