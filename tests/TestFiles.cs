using CalvaBex.Common;
using Microsoft.Win32;
using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// The product folder under the all-users data folder, where the stores read and write.
    /// </summary>
    static class TestFiles
    {
        public static string ProductFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JalveraAppDef.GetProductName());
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string SettingsFile => Path.Combine(ProductFolder, "settings.json");

        /// <summary>
        /// The test host's own folder has no JalveraApp, so the install path in the registry's App
        /// Paths points at the tests' folder, where the build copies the stand-ins from stubs/.
        /// </summary>
        public static void UseStubsBesideTheTests()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CalvaBexCodec"))
            {
                key.SetValue("", Path.Combine(Path.GetDirectoryName(typeof(TestFiles).Assembly.Location), "CalvaBexCodec.exe"));
            }
        }

        public static string NewTempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
