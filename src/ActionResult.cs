using Newtonsoft.Json.Linq;

/// <summary>The body of the server's answer to one action.</summary>
public class ActionResult
{
    readonly JObject body;

    public ActionResult(JObject body)
    {
        this.body = body ?? new JObject();
    }

    // One field; its type's default when the answer has none.
    public T Get<T>(string key)
    {
        JToken value = body[key];
        return value == null || value.Type == JTokenType.Null ? default(T) : value.ToObject<T>();
    }

    // The whole body, e.g. ResponsePack.
    public T GetValue<T>()
    {
        return body.ToObject<T>();
    }
}
