/// <summary>
/// Two resource sources, an asset bundle or Unity Resources; Bundle is 0.
/// </summary>
public enum LoadResourceType
{
    Bundle,
    Resources
}
