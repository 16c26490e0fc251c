using System;
using System.Runtime.CompilerServices;

// Points the game's hosts (read by GameDefine.HostSetting) at this machine for every test, so no
// test reaches an address that the code names. A test that runs a server sets its own.
static class LocalHosts
{
    [ModuleInitializer]
    internal static void PointAtThisMachine()
    {
        foreach (var name in new[] { "GAME_API_HOST", "GAME_HTML_HOST", "GAME_ASSET_HOST" })
        {
            if (Environment.GetEnvironmentVariable(name) == null)
            {
                Environment.SetEnvironmentVariable(name, "http://127.0.0.1:9/");
            }
        }
    }
}
