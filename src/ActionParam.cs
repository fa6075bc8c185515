using System.Collections.Generic;

/// <summary>The parameters of one action by name: strings and ints.</summary>
public class ActionParam
{
    internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

    public object this[string key]
    {
        set { Values[key] = value; }
    }
}
