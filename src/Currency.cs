/// <summary>
/// Four currency kinds numbered 0 to 3; Score is 0 and the default.
/// </summary>
public enum Currency
{
    Score,
    Gold,
    Diamonds,
    VIPLevel,
}
