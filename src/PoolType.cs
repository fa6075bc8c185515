/// <summary>
/// Object pool kinds; UIPool is the single member, with value 0.
/// </summary>
public enum PoolType
{
    UIPool
}
