/// <summary>
/// Nine bar kinds, including three test entries, numbered from 0 in order.
/// </summary>
public enum BarType
{
    Ranking,
    Store,
    Start,
    Skill,
    Ornament,
    Setting,
    Test,
    Test2,
    Test3
}
