/*
 * Static logging helper that appends timestamped, level-tagged lines to one log file per entry
 * assembly. The file lives in a Logs folder under the product's common application data folder.
 * Messages below the current level are dropped. A Debug marker file next to the executable
 * switches the logger to debug level with a larger size cap. When the file reaches the cap, it is
 * deleted and a new one is started, with no rotation. Logging errors are swallowed so callers
 * never see them. A separate routine deletes dated log subfolders.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace CalvaBex.Common
{
    /// <summary>Logging wrapper to log error messages, warning messages and debug messages.</summary>
    /// <remarks>The default logging path is Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\applicationname\\Logs". The log file name is "applicationName.log.</remarks>
    public class LogWriter
    {
        /// <summary>
        /// The declaration order matters, because WriteLog compares levels numerically: DEBUG &lt;
        /// INFO &lt; WARNING &lt; ERROR.
        /// </summary>
        public enum LOG_LEVEL
		{
            DEBUG,
            INFO,
            WARNING,
            ERROR
        };

        private static string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + JalveraAppDef.GetProductName();
        private static string logFile = Assembly.GetEntryAssembly().GetName().Name + ".log";
        /// <summary>
        /// The cap is 2 × 1024 × 1024 = 2,097,152 bytes, and the static constructor may raise it to
        /// 10 MB.
        /// </summary>
        private static int maxFileSize = 2 * 1024 * 1024; //2MB
        private static LOG_LEVEL LogLevel = LOG_LEVEL.INFO;

        /// <summary>
        /// This runs once, before first use. The mere existence of a file named Debug in the base
        /// directory turns on debug output.
        /// </summary>
        static LogWriter()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Debug"))
            {
                SetLogLevel(LOG_LEVEL.DEBUG);
                maxFileSize = 10 * 1024 * 1024; //10MB
            }
        }

        public static void SetLogLevel (LOG_LEVEL level)
        {
            LogLevel = level;
        }

        public static void Info(string logMessage)
        {
            WriteLog(logMessage, LOG_LEVEL.INFO);
        }

        public static void Debug(string logMessage)
        {
            WriteLog(logMessage, LOG_LEVEL.DEBUG);
        }

        public static void Warning(string logMessage)
        {
            WriteLog(logMessage, LOG_LEVEL.WARNING);
        }

        public static void Error(string logMessage)
        {
            WriteLog(logMessage, LOG_LEVEL.ERROR);
        }

        private static void WriteLog(string logMessage, LOG_LEVEL level)
        {
            // With the default INFO level, Debug calls are dropped, while Info, Warning and Error
            // calls are written.
            if (LogLevel <= level)
            {
                logMessage = levelToString(level) + ": " + logMessage;
                LogWrite(logMessage);
            }
        }

        /// <summary>
        /// The product folder and the Logs folder are created on demand. Every call opens, appends
        /// to and closes the file, and any exception is swallowed.
        /// </summary>
        private static void LogWrite(string logMessage)
        {
            try
            {
                if (!Directory.Exists(appDataPath))
                {
                    Directory.CreateDirectory(appDataPath);
                }

                string subPath = appDataPath + @"\Logs";
                if (!Directory.Exists(subPath))
                {
                    Directory.CreateDirectory(subPath);
                }

                string logFilePath = subPath + @"\" + logFile;
                FileInfo fileInfo = new FileInfo(logFilePath);
                // When a file reaches the cap, it is deleted outright, so the next line starts an
                // empty file and the earlier entries are lost.
                if (fileInfo.Exists && fileInfo.Length >= maxFileSize)
                {
                    fileInfo.Delete();
                }

                using (StreamWriter w = File.AppendText(logFilePath))
                {
                    Log(logMessage, w);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Every tag is five characters long, which keeps the message text aligned across levels;
        /// an unknown level gives an empty tag.
        /// </summary>
        private static string levelToString (LOG_LEVEL level)
        {
            switch (level)
            {
                case LOG_LEVEL.DEBUG:
                    return "DEBUG";
                case LOG_LEVEL.INFO:
                    return "INFOR";
                case LOG_LEVEL.WARNING:
                    return "WARNG";
                case LOG_LEVEL.ERROR:
                    return "ERROR";
            }
            return "";
        }

        private static void Log(string logMessage, TextWriter txtWriter)
        {
            try
            {
                // Each line reads "timestamp -> LEVEL: message". The timestamp uses
                // month/day/year, a 24-hour clock and milliseconds, formatted with invariant
                // culture.
                txtWriter.WriteLine("{0} -> {1}",
                    DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss:fff", DateTimeFormatInfo.InvariantInfo),
                    logMessage);
            }
            catch
            {
            }
        }

        public static string GetLogFolderPath()
        {
            return appDataPath + @"\Logs";
        }

        /// <summary>
        /// Deletes the dated codec log folders (dd-MM-yyyy, as ProcessItem names them) under the
        /// log folder. With keepToday, today's folder stays.
        /// </summary>
        public static void CleanupCodecLogs(bool keepToday)
        {
            try
            {
                DirectoryInfo logFolder = new DirectoryInfo(GetLogFolderPath());
                if (!logFolder.Exists)
                {
                    return;
                }

                foreach (DirectoryInfo folder in logFolder.GetDirectories())
                {
                    DateTime folderDate;
                    // Folders whose names do not parse exactly as dd-MM-yyyy are skipped. A parsed
                    // date has a midnight time, so it can be compared directly with
                    // DateTime.Today.
                    if (!DateTime.TryParseExact(folder.Name, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out folderDate))
                    {
                        continue;
                    }
                    if (keepToday && folderDate == DateTime.Today)
                    {
                        continue;
                    }
                    // The inner try lets one locked folder fail without stopping the deletion of
                    // the rest.
                    try
                    {
                        folder.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        Error("Exception while deleting codec log folder " + folder.Name + ": " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Error("Exception in codec log cleanup: " + ex.Message);
            }
        }
    }
}
