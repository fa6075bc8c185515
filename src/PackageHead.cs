/// <summary>The head of the server's answer: which action, whether it was refused and why, and the session.</summary>
public class PackageHead
{
    public int ActionId;
    public int ErrorCode;      // 0: success; ErrorCode.ConnectError / TimeOutError when no answer came
    public string ErrorInfo;
    public string Sid;
}
