using CalvaBex.Common;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class LogWriterTests
    {
        /// <summary>
        /// The log file is named after the entry assembly and sits in the shared log folder.
        /// </summary>
        private static string LogFile => Path.Combine(LogWriter.GetLogFolderPath(), Assembly.GetEntryAssembly().GetName().Name + ".log");

        [Fact]
        public void MessagesAtOrAboveTheLevelGoToTheProductLogFile()
        {
            // Logs live in a Logs folder under the product folder the tests set up. Backslashes
            // are normalised before comparing.
            Assert.Equal(Path.Combine(TestFiles.ProductFolder, "Logs"), LogWriter.GetLogFolderPath().Replace('\\', '/'));
            string id = Guid.NewGuid().ToString("N");

            LogWriter.Debug("debug " + id);
            LogWriter.Warning("warning " + id);
            string text = File.ReadAllText(LogFile);
            // At the default level a debug message is dropped while a warning is written with its
            // WARNG tag.
            Assert.DoesNotContain("debug " + id, text);
            Assert.Contains("WARNG: warning " + id, text);

            LogWriter.SetLogLevel(LogWriter.LOG_LEVEL.DEBUG);
            try
            {
                LogWriter.Debug("debug " + id);
            }
            finally
            {
                // The level applies process-wide, so it is put back to INFO even if the write
                // fails.
                LogWriter.SetLogLevel(LogWriter.LOG_LEVEL.INFO);
            }
            Assert.Contains("DEBUG: debug " + id, File.ReadAllText(LogFile));
        }

        [Fact]
        public void AFullLogFileIsStartedAgain()
        {
            LogWriter.Error("before the cap");
            // A file over the cap is started again on the next write instead of being appended to,
            // leaving only the new line.
            File.WriteAllText(LogFile, new string('x', 2 * 1024 * 1024));
            LogWriter.Error("after the cap");
            Assert.True(new FileInfo(LogFile).Length < 1024);
        }

        [Fact]
        public void CodecLogCleanupRemovesDatedFoldersAndCanKeepToday()
        {
            // Writing first makes the product log exist, because cleanup must leave it in place.
            LogWriter.Error("before the cleanup");
            string logs = LogWriter.GetLogFolderPath();
            string today = Path.Combine(logs, DateTime.Today.ToString("dd-MM-yyyy"), "PC1");
            string old = Path.Combine(logs, "01-02-2020", "PC1");
            string other = Path.Combine(logs, "keep-me");
            foreach (string folder in new[] { today, old, other })
            {
                Directory.CreateDirectory(folder);
            }

            // Passing true keeps today's dated folder and removes other dated folders. Folders
            // whose names are not dates stay.
            LogWriter.CleanupCodecLogs(true);
            Assert.True(Directory.Exists(today));
            Assert.False(Directory.Exists(Path.Combine(logs, "01-02-2020")));
            Assert.True(Directory.Exists(other));
            Assert.True(File.Exists(LogFile));

            LogWriter.CleanupCodecLogs(false);
            // Passing false removes today's dated folder too.
            Assert.False(Directory.Exists(Path.GetDirectoryName(today)));
            Directory.Delete(other);
        }
    }
}
