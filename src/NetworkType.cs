/// <summary>
/// Transport kinds, Http or Socket; IHeadFormater's string TryParse takes one of these.
/// </summary>
public enum NetworkType
{
    Http,
    Socket
}
