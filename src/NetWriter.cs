using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Writes the game's requests. Wire format: one flat JSON object POSTed to the server address,
/// {ActionId, Sid, DeviceId, ...the action's params, Sign}, where Sign is the lower-case hex MD5 of every other field
/// written "key=value", sorted by key (ordinal), joined by '&', followed by the MD5 key.
/// The environment variable GAME_SERVER (e.g. "http://127.0.0.1:9003"), when set, takes the place of the scheme, host
/// and port of every address the game names (Redirect); unset, the game's own addresses are used.
/// </summary>
public class NetWriter
{
    static string url;
    static string md5Key;

    // The session the server gave at login, sent back with every request.
    internal static string Sid;

    public static void SetUrl(string address)
    {
        url = address;
    }

    public static void SetMd5Key(string key)
    {
        md5Key = key;
    }

    public static string Redirect(string address)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(server))
        {
            return address;
        }
        int host = address.IndexOf("://");
        int path = address.IndexOf('/', host < 0 ? 0 : host + 3);
        return server.TrimEnd('/') + (path < 0 ? "/" : address.Substring(path));
    }

    internal static string Url
    {
        get { return Redirect(url.Contains("://") ? url : "http://" + url); }
    }

    internal static string Write(int actionId, ActionParam param)
    {
        SortedDictionary<string, object> fields = new SortedDictionary<string, object>(StringComparer.Ordinal);
        if (param != null)
        {
            foreach (KeyValuePair<string, object> p in param.Values)
            {
                fields[p.Key] = p.Value;
            }
        }
        fields["ActionId"] = actionId;
        fields["Sid"] = Sid ?? "";
        fields["DeviceId"] = SystemInfo.deviceUniqueIdentifier;

        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, object> field in fields)
        {
            text.Append(text.Length == 0 ? "" : "&").Append(field.Key).Append('=').Append(Convert.ToString(field.Value, CultureInfo.InvariantCulture));
        }
        text.Append(md5Key);
        fields["Sign"] = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text.ToString())));
        return JsonConvert.SerializeObject(fields);
    }
}
