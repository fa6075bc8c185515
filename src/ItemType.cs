/// <summary>
/// Item kinds with explicit values 0 to 2, so their numbers stay fixed if the members are
/// reordered.
/// </summary>
public enum ItemType
{
    Coin=0,
    Treasure=1,
    Snowflake=2
}
