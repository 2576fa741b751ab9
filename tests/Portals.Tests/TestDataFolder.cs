using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Portals.Tests
{
    /// <summary>
    /// Points the program's data folder (LocalApplicationData, read from XDG_DATA_HOME here) at a
    /// fresh temporary folder before any test code runs, so settings files and logs never reach the
    /// user's real folder.
    /// </summary>
    internal static class TestDataFolder
    {
        public static string SaveDir => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Portals\";

        [ModuleInitializer]
        internal static void PointAtTemporaryFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "portals-tests-" + Guid.NewGuid().ToString("N"), "data");
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        }
    }
}
