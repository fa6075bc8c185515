/// <summary>
/// Three item pickup tip kinds; Coin is 0 and the default value.
/// </summary>
public enum GetItemTipType
{
    Coin,
    Blood,
    Coin2
}
