/// <summary>
/// Bundle load states; NULL is 0, so an unset state reads NULL.
/// </summary>
public enum BUNDLE_STATE
{
    NULL,
    LOADING,
    OK
}
