/// <summary>
/// Five chest drawing states; IDLE is 0, so unset fields read IDLE.
/// </summary>
public enum CHEST_DRAW_STATE
{
    IDLE,
    OPEN,
    SHARD,
    READY_TO_CLOSE,
    SKIP
}
