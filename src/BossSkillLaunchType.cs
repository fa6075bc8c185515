/// <summary>
/// Three boss skill launch modes, marked serializable; RangeIn is 0 and the default.
/// </summary>
[System.Serializable]
public enum BossSkillLaunchType
{
    RangeIn,
    RangeOut,
    Timer
}
