/// <summary>
/// Round tip kinds with fixed values: Round is 0, Boss is 1, and Revive is 2.
/// </summary>
public enum RoundTipType
{
    Round=0,
    Boss=1,
    Revive=2
}
