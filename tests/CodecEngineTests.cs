using CalvaBex.Common;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class CodecEngineTests
    {
        [Fact]
        public void ViewerCommandQuotesValuesAndCarriesFeaturesSessionKeyAndRecordingPath()
        {
            // The recording folder is not created beforehand, because building the command is
            // expected to create it.
            string recordings = Path.Combine(TestFiles.NewTempFolder(), "rec");
            JalveraAppStartParam param = new JalveraAppStartParam
            {
                Url = "relay.test",
                UserName = "a\"b",
                MachineId = "PC1",
                Token = "t\\",
                SessionKey = "k",
                InactivityTimeout = 10,
                SessionRecordingPath = recordings + "\\",
                AppFeatures = new JalveraAppFeatures { EnableChat = false }
            };

            string command = param.GetAppCommand("viewer");

            // Quotes are dropped from values and backslashes doubled, so the user name a"b is
            // written ab and the token t\ is written t\\. A viewer has SSL off and UDP on.
            Assert.StartsWith("--enableConsole=1 --appMode=viewer --url=\"relay.test\" --useSSL=0 --userName=\"ab\" --machineId=\"PC1\" --machineDesc=\"\" --token=\"t\\\\\" --enableUDP=1", command);
            // The session key is not passed raw: it appears in the form CredentialManager.encode
            // gives for "k".
            Assert.Contains(" --sessionKey=\"awA=\"", command);
            Assert.Contains(" --enableFileTransfer=1 --enableChat=0 ", command);
            Assert.Contains(" --inactivityTimeout=10", command);
            // The recording path's trailing backslash is trimmed before the path is written.
            Assert.EndsWith(" --recordingPath=\"" + recordings + "\"", command);
            Assert.True(Directory.Exists(recordings));
            // Host-only options never appear in a viewer command.
            Assert.DoesNotContain("--hideWallpaper", command);
        }

        [Fact]
        public void HostCommandCarriesPermissionAndEncryptModeOnlyWhenSet()
        {
            JalveraAppStartParam param = new JalveraAppStartParam { AccessControlSettings = new HostAccessControlSettings() };
            string plain = param.GetAppCommand("host");
            // With default access settings a host command ends with these two flags, turns UDP off
            // and leaves out viewer features.
            Assert.EndsWith(" --hideWallpaper=0 --needPermission=0", plain);
            Assert.Contains("--enableUDP=0", plain);
            Assert.DoesNotContain("--enableChat", plain);

            param.AccessControlSettings.RequestPermission = true;
            param.AccessControlSettings.RequestExpiryMode = 2;
            // An empty string counts as set, so the flag is written with empty quotes.
            param.EncryptKeySelectMode = "";
            param.TokenOwner = "owner";
            Assert.EndsWith(" --tokenOwner=\"owner\" --hideWallpaper=0 --needPermission=1 --requestExpiryMode=2 --encryptKeySelectMode=\"\"", param.GetAppCommand("host"));
        }

        [Fact]
        public void ViewerEngineRunsAndItsNormalExitIsReported()
        {
            // The engines started here are the stub programs beside the tests. The viewer stub's
            // exit is expected with code 7 and as normal.
            TestFiles.UseStubsBesideTheTests();
            JalveraAppConnect appConnect = new JalveraAppConnect();
            ProcessItem exited = null;
            bool runningInHandler = false;
            ManualResetEvent done = new ManualResetEvent(false);
            appConnect.OnProcessExit += item =>
            {
                // This is read inside the handler: the session still counts as running and active
                // while its exit is reported, and it is dropped only afterwards.
                runningInHandler = appConnect.IsAppRunning("ref1") && appConnect.IsActiveSession();
                exited = item;
                done.Set();
            };

            int processId = appConnect.startViewerApp(new JalveraAppStartParam { ReferenceID = "ref1", MachineId = "PC1" });

            Assert.NotEqual(0, processId);
            Assert.True(done.WaitOne(10000));
            Assert.Equal(7, exited.ExitCode);
            Assert.True(exited.IsNormalExit);
            Assert.False(exited.IsHost);
            Assert.True(runningInHandler);
            Assert.True(SpinWait.SpinUntil(() => !appConnect.IsActiveSession(), 2000));
            Assert.False(appConnect.IsAppRunning("ref1"));
            Assert.True(appConnect.CloseAllApps());
        }

        [Fact]
        public void ExitFileInTheDatedCodecLogFolderOverridesTheExitCode()
        {
            // Id and StartTime choose the exit file name and the dated folder, and a fixed time
            // makes the folder name predictable.
            ProcessItem item = new ProcessItem { Id = 4242, StartTime = new DateTime(2024, 3, 5, 10, 0, 0), StartParam = new JalveraAppStartParam { MachineId = "PC1" } };
            string folder = item.GetJalveraCodecLogFolderPath();
            // The folder is the log folder, then the start day as dd-MM-yyyy, then the machine id.
            Assert.Equal(Path.Combine(LogWriter.GetLogFolderPath(), "05-03-2024", "PC1"), folder);
            Directory.CreateDirectory(folder);
            // The codec's exit code is text in exit_<process id>.log.
            File.WriteAllText(Path.Combine(folder, "exit_4242.log"), "12");

            int exitCode;
            Assert.True(item.GetExitCodeFromJalveraCodecAndDeleteExitFile(out exitCode));
            Assert.Equal(12, exitCode);
            // A successful read deletes the file, so a second read finds nothing.
            Assert.False(item.GetExitCodeFromJalveraCodecAndDeleteExitFile(out exitCode));

            File.WriteAllText(Path.Combine(folder, "exit_4242.log"), "x");
            // Content that is not a number fails the read but still deletes the file.
            Assert.False(item.GetExitCodeFromJalveraCodecAndDeleteExitFile(out exitCode));
            Assert.False(File.Exists(Path.Combine(folder, "exit_4242.log")));
            // This removes the whole dated folder so it does not remain in the shared log folder.
            Directory.Delete(Path.Combine(LogWriter.GetLogFolderPath(), "05-03-2024"), true);
        }

        [Fact]
        public void ChatAndFileTransferClientsAreTrackedUntilTheyExit()
        {
            TestFiles.UseStubsBesideTheTests();
            JalveraAppChatConnect chat = new JalveraAppChatConnect();
            JalveraAppFTUConnect transfer = new JalveraAppFTUConnect();
            JalveraAppChatFTUStartParam param = new JalveraAppChatFTUStartParam { ReferenceID = "PC1", Server = "relay.test", UserName = "u", MachineId = "PC1", Token = "t" };
            // One exit is expected from each client. Both must be normal and carry the start
            // param's reference ID.
            CountdownEvent exits = new CountdownEvent(2);
            int normalExits = 0;
            Action<ProcessItem> onExit = item =>
            {
                if (item.IsNormalExit && item.StartParam.ReferenceID == "PC1")
                {
                    Interlocked.Increment(ref normalExits);
                }
                exits.Signal();
            };
            chat.OnProcessExit += onExit;
            transfer.OnProcessExit += onExit;

            chat.startChatAppClient(param);
            transfer.startFTUAppClient(param);

            Assert.True(exits.Wait(10000));
            Assert.Equal(2, normalExits);
            Assert.True(SpinWait.SpinUntil(() => !chat.IsActiveSession() && !transfer.IsActiveSession(), 2000));
            Assert.False(chat.IsAppRunning("PC1"));
            // The whole command is one quoted argument. The user name is reused as aesKey and two
            // sockets are asked for.
            Assert.Equal("\"action=connect_to_host_machine&serverEndpoint=wss://relay.test/proxy/connect&username=u&machine_id=PC1&aesKey=u&token=t&socketCount=2\"", param.GetAppFTUCommandClient());
        }
    }
}
