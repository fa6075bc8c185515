/// <summary>
/// Three item idle motions: fixed, up and down, or along a path; FIXED is the default.
/// </summary>
public enum ITEM_IDLE_TYPE
{
    FIXED,
    UP_DOWN,
    MOVE_PATH
}
