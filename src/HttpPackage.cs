using System;
using System.Threading.Tasks;

/// <summary>One request sent over HTTP and, once read, the server's answer to it.</summary>
public class HttpPackage
{
    public int ActionId;
    public Action<ActionResult> Callback;
    public float SentAt;          // Time.realtimeSinceStartup of the frame it was sent in
    public Task<string> Answer;   // the answer's text
    public PackageHead Head;
    public ActionResult Result;
}
