/// <summary>
/// Two store pages, DIAMS and CHESTS; DIAMS is 0 and the default.
/// </summary>
public enum STORE_PAGE
{
    DIAMS,
    CHESTS
}
