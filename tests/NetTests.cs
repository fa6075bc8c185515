using System;
using System.Runtime.CompilerServices;

// No test may reach the addresses the code names: unless a test points GAME_SERVER at its own server,
// every address goes to a closed loopback port.
static class NoOutsideAddresses
{
    [ModuleInitializer]
    internal static void Init()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
        }
    }
}
