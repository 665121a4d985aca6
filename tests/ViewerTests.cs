using CalvaBex.Common;
using IxvaVan.Common;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    public class ViewerTests
    {
        private static string Recordings(bool enabled, int limitMb, params string[] files)
        {
            string folder = TestFiles.NewTempFolder();
            foreach (string file in files)
            {
                // Each file is 400,000 bytes. Four files are 1,600,000 bytes against a 1 MB limit.
                File.WriteAllBytes(Path.Combine(folder, file), new byte[400 * 1000]);
                // The pause gives the files distinct timestamps, so "oldest" means a, b, c, d in
                // that order.
                Thread.Sleep(20);
            }
            File.WriteAllText(TestFiles.SettingsFile, "{\"recordingFilePath\":\"" + folder + "\",\"enableRecording\":" + enabled.ToString().ToLower() + ",\"recordingSizeLimit\":" + limitMb + "}");
            ViewerStorageFactory.DefaultStorage.LoadSettings();
            return folder;
        }

        [Fact]
        public void RecordingCleanupDeletesTheOldestFreeFilesUntilUnderTheLimit()
        {
            string folder = Recordings(true, 1, "a.mp4", "b.mp4", "c.mp4", "d.mp4");
            // A file held open counts as in use and is never deleted. Removing b and c brings
            // 1,600,000 down to 800,000, under the limit, so a and d remain.
            using (File.Open(Path.Combine(folder, "a.mp4"), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                AutoRecordingStorageProcessor.CheckforStorageCleanup();
            }
            Assert.Equal(new[] { "a.mp4", "d.mp4" }, FileNames(folder));

            folder = Recordings(true, 1, "a.mp4", "b.mp4");
            Directory.CreateDirectory(Path.Combine(folder, "old"));
            // The subfolder file counts toward the total. a and b alone are 800,000 bytes, under
            // the limit, yet a is still deleted.
            File.WriteAllBytes(Path.Combine(folder, "old", "e.mp4"), new byte[400 * 1000]);
            AutoRecordingStorageProcessor.CheckforStorageCleanup();
            Assert.Equal(new[] { "b.mp4" }, FileNames(folder));
        }

        [Fact]
        public void RecordingCleanupNeedsRecordingOnALimitAndMoreThanOneFreeFile()
        {
            // With recording off, nothing is deleted even over the limit.
            string folder = Recordings(false, 1, "a.mp4", "b.mp4", "c.mp4");
            AutoRecordingStorageProcessor.CheckforStorageCleanup();
            Assert.Equal(3, FileNames(folder).Length);

            // A limit of 0 means no limit.
            folder = Recordings(true, 0, "a.mp4", "b.mp4", "c.mp4");
            AutoRecordingStorageProcessor.CheckforStorageCleanup();
            Assert.Equal(3, FileNames(folder).Length);

            // Three files are 1,200,000 bytes, over the limit. With two of them open only c is
            // free, and one free file is not enough to start cleanup.
            folder = Recordings(true, 1, "a.mp4", "b.mp4", "c.mp4");
            using (File.Open(Path.Combine(folder, "a.mp4"), FileMode.Open, FileAccess.Read, FileShare.Read))
            using (File.Open(Path.Combine(folder, "b.mp4"), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                AutoRecordingStorageProcessor.CheckforStorageCleanup();
            }
            Assert.Equal(3, FileNames(folder).Length);
        }

        private static string[] FileNames(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void EncryptedTextDecryptsBackAndBadInputGivesEmpty()
        {
            string encrypted = EncryptDecryptHelper.Encrypt("pass word");
            Assert.NotEqual("pass word", encrypted);
            Assert.Equal("pass word", EncryptDecryptHelper.Decrypt(encrypted));
            // Input that is not Base64 gives an empty string instead of an exception.
            Assert.Equal("", EncryptDecryptHelper.Decrypt("not base64!"));
        }

        [Fact]
        public void ComputerSettingsUpdateIsRecognisedByItsExactType()
        {
            Assert.True(new UserComputerSettingModel { type = "UPDATE_USER_COMPUTER_SETTINGS" }.isValid());
            // The type is matched with case.
            Assert.False(new UserComputerSettingModel { type = "update_user_computer_settings" }.isValid());
            Assert.False(new UserComputerSettingModel().isValid());
        }

        [Fact]
        public void VersionsCompareByPartAndBlankOrBadTextIsZero()
        {
            VersionInfo minVersion = new VersionInfo(1, 0, 193, 0);
            Assert.True(new VersionInfo("1.0.194.0") > minVersion);
            Assert.True(new VersionInfo("1.0.193.1") > minVersion);
            // Parts compare as numbers, so 20 is below 193 even though "20" sorts after "193" as
            // text.
            Assert.True(new VersionInfo("1.0.20.9") < minVersion);
            Assert.False(new VersionInfo("1.0.193.0") > minVersion);
            // Missing parts count as zero, so "2" is 2.0.0.0.
            Assert.True(new VersionInfo("2") > minVersion);
            Assert.Equal(0, new VersionInfo("").CompareTo(new VersionInfo(0, 0, 0, 0)));
            // Blank, null and non-numeric text all equal 0.0.0.0.
            Assert.Equal(0, new VersionInfo(null).CompareTo(new VersionInfo("x.y")));
        }
    }
}
