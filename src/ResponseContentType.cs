/// <summary>
/// Response body formats, raw stream or JSON; Stream is 0 and the default.
/// </summary>
public enum ResponseContentType
{
    Stream,
    Json
}
