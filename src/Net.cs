using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Sends the game's actions to the server over HTTP (see NetWriter) and hands each answer to its callback on the
/// main thread, in a later frame: Update waits for the answers of the requests sent in earlier frames, in the order sent.
/// A refused action or a lost connection does not reach the callback: its message goes to UserManager.Tip, which shows
/// the server's message, or takes "服务器繁忙" as a lost connection (CheckNetwork then offers offline play).
/// </summary>
public class Net : MonoBehaviour, IHttpCallback
{
    const string ServerBusy = "服务器繁忙";

    static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
    static Net instance;

    readonly List<HttpPackage> sent = new List<HttpPackage>();

    // Lives on its own object that survives scene loads, made on first use.
    public static Net Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Net");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Net>();
            }
            return instance;
        }
    }

    // showLoading: the callers show their own loading panel.
    public void Send(int actionId, Action<ActionResult> callback, ActionParam param, bool showLoading)
    {
        HttpPackage package = new HttpPackage();
        package.ActionId = actionId;
        package.Callback = callback;
        package.SentAt = Time.realtimeSinceStartup;
        package.Answer = Post(NetWriter.Url, NetWriter.Write(actionId, param));
        sent.Add(package);
    }

    static async Task<string> Post(string url, string body)
    {
        using (HttpResponseMessage response = await client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")))
        {
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }

    void Update()
    {
        foreach (HttpPackage package in sent.ToArray())
        {
            if (package.SentAt < Time.realtimeSinceStartup)
            {
                sent.Remove(package);
                Read(package);
                OnHttpRespond(package);
            }
        }
    }

    // Waits for the answer and reads it into the package's Head and Result.
    static void Read(HttpPackage package)
    {
        try
        {
            JObject answer = JObject.Parse(package.Answer.GetAwaiter().GetResult());
            package.Head = answer["Head"].ToObject<PackageHead>();
            package.Result = new ActionResult(answer["Body"] as JObject);
            NetWriter.Sid = package.Head.Sid;
        }
        catch (Exception e)
        {
            package.Head = new PackageHead();
            package.Head.ActionId = package.ActionId;
            package.Head.ErrorCode = (int)(e is TaskCanceledException ? ErrorCode.TimeOutError : ErrorCode.ConnectError);
            package.Head.ErrorInfo = ServerBusy;
            Debug.LogWarning("Net: action " + package.ActionId + ": " + e.Message);
        }
    }

    public void OnHttpRespond(HttpPackage package)
    {
        if (package.Head.ErrorCode != (int)ErrorCode.Success)
        {
            Debug.LogWarning("Net: action " + package.ActionId + " refused (" + package.Head.ErrorCode + "): " + package.Head.ErrorInfo);
            UserManager userManager = Singleton<UserManager>.instance;
            if (userManager != null)
            {
                userManager.Tip(package.Head.ErrorInfo);
            }
            return;
        }
        if (package.Callback != null)
        {
            package.Callback(package.Result);
        }
    }
}
