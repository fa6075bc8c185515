/// <summary>
/// Store states; INIT is 0, so an unset state reads INIT.
/// </summary>
public enum STORE_STATE
{
    INIT,
    OK,
    UNAVAILABLE
}
