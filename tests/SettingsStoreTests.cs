using CalvaBex.Common;
using Newtonsoft.Json.Linq;
using System.IO;
using Xunit;

namespace Tests
{
    public class SettingsStoreTests
    {
        [Fact]
        public void HostSettingsAreSavedAndReloaded()
        {
            // Start from an empty store so every value checked below must have come from these
            // setters and not from an earlier run.
            File.Delete(TestFiles.SettingsFile);
            ISettingsStorage storage = StorageFactory.DefaultStorage;
            storage.LoadSettings();

            Assert.True(storage.RegisterHost(new RegistrationData { MachineID = "M1" }));
            storage.SetRegistrationValidHost();
            storage.RegisterAsHost();
            storage.EnableHost();
            storage.SetUDPEnabled(false);
            storage.SetRemoveWallpaperEnabled(true);
            storage.SetPersonalKey("key1");
            storage.EnableWindowsAuthentication();

            // Reloading from disk before asserting proves each setter wrote the file, not just the
            // in-memory copy.
            storage.LoadSettings();
            RegistrationData data;
            Assert.True(storage.GetRegistrationDataHost(out data));
            Assert.Equal("M1", data.MachineID);
            Assert.True(storage.IsRegistrationValidHost());
            Assert.True(storage.IsRegisteredAsHost());
            Assert.True(storage.IsHostEnabled());
            Assert.False(storage.GetFeatures().EnableUDP);
            Assert.True(storage.GetFeatures().EnableHideWallpaper);
            Assert.Equal("key1", storage.GetAccessControlSettings().PersonalKey);
            Assert.True(storage.GetAccessControlSettings().EnableWindowsAuthentication);
            // Pins the file's shape: camelCase keys, with the machine id nested under
            // "registration".
            Assert.Equal("M1", (string)JObject.Parse(File.ReadAllText(TestFiles.SettingsFile))["registration"]["machineId"]);
        }

        [Fact]
        public void UdpSwitchingDelayIsKeptInMemoryOnly()
        {
            ISettingsStorage storage = StorageFactory.DefaultStorage;
            storage.SetUDPSwitchingDelay(9);
            Assert.Equal(9, storage.GetUDPSwitchingDelay());
            // The delay is never written to the file, so a reload drops the 9 and reports 3 again.
            storage.LoadSettings();
            Assert.Equal(3, storage.GetUDPSwitchingDelay());
        }

        [Fact]
        public void NearestServersAndPreferredRelayComeFromTheProxySettingsFile()
        {
            ISettingsStorage storage = StorageFactory.DefaultStorage;
            // The preferred relay is read from its own proxySettings.json, not from settings.json.
            File.WriteAllText(Path.Combine(TestFiles.ProductFolder, "proxySettings.json"), "{\"preferredServer\":\"relay1\"}");
            ProxyServers servers = new ProxyServers { new ProxyServerDetail { Url = "a.test", Latency = 20 }, new ProxyServerDetail { Url = "b.test", Latency = 30 } };

            Assert.True(storage.SetNearestServers(servers));

            Assert.Equal("relay1", storage.PrefferedRelayServer());
            Assert.Equal(new[] { "a.test", "b.test" }, storage.NearestServers().ConvertAll(s => s.Url));
            Assert.Equal(30, storage.NearestServers()[1].Latency);
        }

        [Fact]
        public void ConnectionSettingsAreUpsertedPerMachineAsBase64Json()
        {
            ISettingsStorage storage = StorageFactory.DefaultStorage;
            string file = Path.Combine(TestFiles.ProductFolder, "connectionSettings.json");
            // Without the file, a lookup for an unknown machine returns false.
            File.Delete(file);
            ConnectionInfo data;
            Assert.False(storage.GetConnectionSettings("PC1", out data));

            storage.SetConnectionSettings("PC1", new ConnectionInfo { UserName = "first" });
            storage.SetConnectionSettings("PC2", new ConnectionInfo { UserName = "other" });
            // A second write for PC1 replaces its entry in place. The file keeps two entries, and
            // PC2 stays at index 1.
            storage.SetConnectionSettings("PC1", new ConnectionInfo { UserName = "second", FailCount = 2 });

            Assert.True(storage.GetConnectionSettings("PC1", out data));
            Assert.Equal("second", data.UserName);
            Assert.Equal(2, data.FailCount);
            JArray entries = (JArray)JObject.Parse(File.ReadAllText(file))["connectionSettings"];
            Assert.Equal(2, entries.Count);
            // Each entry keeps its ConnectionInfo as a string under "info", which only
            // ConnectionSetting.GetConnectionInfo turns back into an object.
            Assert.Equal("other", new ConnectionSetting { Info = (string)entries[1]["info"] }.GetConnectionInfo().UserName);
        }

        [Fact]
        public void ViewerSettingsAreSavedAndReadByANewStore()
        {
            File.Delete(TestFiles.SettingsFile);
            // The viewer store uses both settings.json and viewerSettings.json, so both are
            // removed for a clean start.
            File.Delete(Path.Combine(TestFiles.ProductFolder, "viewerSettings.json"));
            IViewerSettingsStorage storage = new ViewerFileStorage();

            storage.Register(new RegistrationData { MachineID = "V1" });
            storage.SetRegistrationValid(true);
            storage.SetRememberMe(true);
            storage.SetUserComputerSetting(new UserComputerSetting { FileTransfer = "1" });
            storage.SetUserTypeInfoSetting(new UserTypeInfo { FirstName = "Ann" });
            storage.SetRecordingFilePath("/rec");
            storage.SetInactivityTimeout(15);
            storage.SetSessionSetting("PC1", new SessionSetting { MachineName = "PC1" });
            storage.AddAccount("a@b.c");
            storage.AddGroup("g1", false);

            // A fresh instance reads only what the first one saved, so every setter above has to
            // persist.
            IViewerSettingsStorage reread = new ViewerFileStorage();
            RegistrationData data;
            Assert.True(reread.GetRegistrationData(out data));
            Assert.Equal("V1", data.MachineID);
            Assert.True(reread.IsRegistrationValid());
            Assert.True(reread.IsRememberMe());
            UserComputerSetting computerSetting;
            Assert.True(reread.GetUserComputerSetting(out computerSetting));
            Assert.Equal("1", computerSetting.FileTransfer);
            UserTypeInfo typeInfo;
            Assert.True(reread.GetUserTypeInfoSetting(out typeInfo));
            Assert.Equal("Ann", typeInfo.FirstName);
            Assert.Equal("/rec", reread.RecordingFilePath());
            Assert.Equal(15, reread.InactivityTimeout());
            SessionSetting session;
            Assert.True(reread.GetSessionSetting("PC1", out session));
            Assert.Equal(new[] { "a@b.c" }, reread.GetAccounts());
            Assert.Equal("g1", Assert.Single(reread.GetGroups()).Id);
        }

        [Fact]
        public void ViewerListsReplaceOrSkipRepeatedEntriesAndClear()
        {
            IViewerSettingsStorage storage = new ViewerFileStorage();
            // These files are shared with the other tests, which also store PC1, so the lists are
            // emptied before counting.
            storage.ClearSessionSetting();
            storage.ClearGroups();

            storage.AddAccount("x@y.z");
            // A repeated account is skipped, leaving one copy.
            storage.AddAccount("x@y.z");
            storage.AddGroup("g", false);
            // A repeated group id replaces the earlier group, so the later IsExpanded of true
            // wins.
            storage.AddGroup("g", true);
            storage.SetSessionSetting("PC1", new SessionSetting { MachineName = "PC1", Authentication = new SessionSettingAuthentication { UserName = "old" } });
            storage.SetSessionSetting("PC1", new SessionSetting { MachineName = "PC1", Authentication = new SessionSettingAuthentication { UserName = "new" } });

            Assert.Single(storage.GetAccounts(), "x@y.z");
            Assert.True(Assert.Single(storage.GetGroups()).IsExpanded);
            SessionSetting session;
            Assert.True(storage.GetSessionSetting("PC1", out session));
            Assert.Equal("new", session.Authentication.UserName);
            // Session settings are written to settings.json, and the second PC1 write leaves a
            // single entry.
            Assert.Single(JObject.Parse(File.ReadAllText(TestFiles.SettingsFile))["sessionSettings"]);

            storage.ClearSessionSetting();
            storage.ClearGroups();
            Assert.False(storage.GetSessionSetting("PC1", out session));
            Assert.Empty(storage.GetGroups());
        }
    }
}
