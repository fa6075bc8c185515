/// <summary>
/// Three boss kinds, numbered 0 to 2 in declared order; MONKEY is the default.
/// </summary>
public enum BOSS_TYPE
{
    MONKEY,
    MAMMOTH,
    BANANA
}
