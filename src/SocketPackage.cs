/// <summary>A package the server would push over a socket (NetPushCallback). The game talks HTTP only, so none is ever made.</summary>
public class SocketPackage
{
}
