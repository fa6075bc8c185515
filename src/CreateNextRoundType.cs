/// <summary>
/// Two next-round creation modes; Time is 0, so unset fields mean Time.
/// </summary>
public enum CreateNextRoundType
{
    Time,
    Null,
}
