using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace VelviVex.Tests
{
    /// <summary>
    /// Points LocalApplicationData at a new temporary folder before DataService is first touched,
    /// so no test reads or writes a real user's ledger.
    /// </summary>
    internal static class TestDataFolder
    {
        [ModuleInitializer]
        internal static void UseTemporaryFolder()
        {
            string folder = Path.Combine(
                Path.GetTempPath(),
                "VelviVex.Tests." + Guid.NewGuid().ToString("N"));

            // GetFolderPath returns an empty path for a folder that does not exist yet.
            Directory.CreateDirectory(folder);

            // On Linux LocalApplicationData follows XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);

            if (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) != folder)
            {
                throw new InvalidOperationException(
                    "LocalApplicationData does not follow XDG_DATA_HOME here; the tests would use the real ledger.");
            }
        }
    }
}
