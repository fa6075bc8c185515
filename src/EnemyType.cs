/// <summary>
/// Ten enemy kinds numbered 0 to 9 in declared order; Chicken is the default.
/// </summary>
public enum EnemyType
{
    Chicken,
    Penguin,
    fox,
    Pig,
    Monkey,
    Deer,
    Bigbear,
    Elephant,
    bear,
    LittleChicken,
}
