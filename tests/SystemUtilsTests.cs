using CalvaBex.Common;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class SystemUtilsTests
    {
        [Fact]
        public void PublicIpIsCutFromTheCheckPage()
        {
            // The expected address is the text after "Current IP Address: ".
            CannedWeb.Answer("http://checkip.dyndns.org/", "<html><head></head><body>Current IP Address: 203.0.113.7</body></html>");
            Assert.Equal("203.0.113.7", SystemUtils.GetPublicIPAddress());

            // When the check page gives no answer, the result is an empty string, not null.
            CannedWeb.Answer("http://checkip.dyndns.org/", null);
            Assert.Equal("", SystemUtils.GetPublicIPAddress());
        }

        [Fact]
        public void NetConnectionCheckRetriesUntilThePageOpens()
        {
            CannedWeb.Answer("http://www.google.com/", null);
            Assert.False(SystemUtils.GetNetConnectionStatus(2, 1));
            // A first argument of 0 still returns false instead of throwing.
            Assert.False(SystemUtils.GetNetConnectionStatus(0, 1));

            CannedWeb.Answer("http://www.google.com/", "<html></html>");
            Assert.True(SystemUtils.GetNetConnectionStatus(2, 1));
        }

        [Fact]
        public void MachineIdentityComesFromThisMachine()
        {
            string mac = SystemUtils.GetMacAddress();
            // The MAC address has no colons, and the viewer login id is it with a "PV_" prefix.
            Assert.DoesNotContain(":", mac);
            Assert.Equal("PV_" + mac, SystemUtils.GetViewerLoginMachineID());
            Assert.Equal(Environment.MachineName, SystemUtils.GetDeviceName());
            string localIp = SystemUtils.GetLocalIPAddress();
            // No usable adapter gives an empty string; otherwise the address is IPv4.
            Assert.True(localIp == "" || IPAddress.Parse(localIp).AddressFamily == AddressFamily.InterNetwork);
        }

        [Fact]
        public void RegisteredViewerIdUsesTheStoredMachineId()
        {
            ViewerStorageFactory.DefaultStorage.Register(new RegistrationData { MachineID = "R9" });
            Assert.Equal("PV_R9", SystemUtils.GetViewerRegisteredMachineID());
            // Registering null clears the id, so the result is empty rather than a bare "PV_".
            ViewerStorageFactory.DefaultStorage.Register(null);
            Assert.Equal("", SystemUtils.GetViewerRegisteredMachineID());
        }

        [Fact]
        public void JalveraAppFolderFallsBackToTheRegisteredInstallPath()
        {
            // The app folder is found through the registry entry, so the entry must be in place
            // before any lookup.
            TestFiles.UseStubsBesideTheTests();
            // The path is joined with a backslash, so this expectation holds on Windows only.
            string expected = Path.GetDirectoryName(typeof(SystemUtilsTests).Assembly.Location) + "\\JalveraApp";
            Assert.Equal(expected, SystemUtils.GetJalveraAppDir());
            Assert.True(File.Exists(Path.Combine(SystemUtils.GetJalveraAppDir(), "JALVERACodecEngine.exe")));
            Assert.Equal(Path.Combine(expected, "Tools", "JalveraUtility.exe"), SystemUtils.GetJalveraUtilityAppPath());
        }

        [Fact]
        public void ProductInfoComesFromTheLibraryFile()
        {
            string library = typeof(ApplicationUtils).Assembly.Location;
            Assert.Equal("1.0.0.0", ApplicationUtils.GetProductVersion());
            Assert.Equal(typeof(ApplicationUtils).Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright, ApplicationUtils.GetProductCopyrightInfo());
            Assert.Equal(new FileInfo(library).LastWriteTime, ApplicationUtils.GetProductLastModifiedDate());
        }
    }
}
