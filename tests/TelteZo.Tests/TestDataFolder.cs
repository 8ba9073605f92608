using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace TelteZo.Tests
{
    /// <summary>
    /// The engine's data path falls back to this folder whenever a test hands none, so no test
    /// reads or deletes the user's own game data (the gallery fixes its folder once a run).
    /// </summary>
    internal static class TestDataFolder
    {
        [ModuleInitializer]
        internal static void KeepTestDataOutOfTheUsersFolder()
        {
            Environment.SetEnvironmentVariable("TELTEZO_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("teltezo-tests").FullName);
        }
    }
}
