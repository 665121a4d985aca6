/*
 * Static logger that appends timestamped, level-tagged lines to one log file, named after the
 * entry assembly, in a Logs folder under the common application data directory. The static
 * constructor sets the folder, the file name, a 2 MB size cap and the INFO level. It switches to
 * DEBUG and a 10 MB cap when a file named Debug is in the application's base directory. Info,
 * Debug, Warning and Error call WriteLog, which filters by level; LogWrite then creates the
 * folders, resets an oversized file and opens it, and Log formats the line. Write failures are
 * swallowed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace PluginInstaller
{
    public class LogWriter
    {
        public enum LOG_LEVEL
        {
            DEBUG = 0, // Logs everything.
            INFO, // Logs <INFO, <WARN and <ERROR
            WARNING, // Logs <WARN and <ERROR
            ERROR // Logs only <ERROR
        }

        /// <summary>
        /// Root folder under CommonApplicationData; log files go in its Logs subfolder, the path
        /// GetLogFolderPath returns.
        /// </summary>
        private static String appDataPath;

        private static String logFile;

        /// <summary>
        /// Size in bytes at which the log file is deleted before the next write: 2,097,152 by
        /// default and 10,485,760 in debug mode.
        /// </summary>
        private static int maxFileSize;

        /// <summary>
        /// Lowest level that gets written; it can be changed through SetLogLevel and is shared by
        /// every caller, since all members are static.
        /// </summary>
        private static LOG_LEVEL LogLevel;

        static LogWriter()
        {
            appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CalvaBex Performance Host";
            logFile = Assembly.GetEntryAssembly().GetName().Name + ".log";
            maxFileSize = 2 * 1024 * 1024;
            LogLevel = LOG_LEVEL.INFO;
            // The marker is a file named Debug with no extension in the base directory, and its
            // contents are not read.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Debug"))
            {
                SetLogLevel(LOG_LEVEL.DEBUG);
                maxFileSize = 10 * 1024 * 1024;
            }
        }

        public static void SetLogLevel(LOG_LEVEL level)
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

        /// <summary>
        /// All other logging functions route to here.
        /// </summary>
        /// <param name="logMessage"></param>
        /// <param name="level"></param>
        private static void WriteLog(string logMessage, LOG_LEVEL level)
        {
            // Enum values rise with severity, so with LogLevel at INFO (1) a Debug call (0) is
            // dropped, while Warning (2) and Error (3) are written.
            if (LogLevel <= level)
            {
                logMessage = levelToString(level) + @": " + logMessage;
                LogWrite(logMessage);
            }
        }

        /// <summary>
        ///  Actually writes to log file.
        /// </summary>
        /// <param name="logMessage"></param>
        private static void LogWrite(string logMessage)
        {
            // Any failure, such as no right to create the folders or a file locked by another
            // process, drops the message silently.
            try
            {
                if (!Directory.Exists(appDataPath))
                    Directory.CreateDirectory(appDataPath);

                String logFileFolder = appDataPath + @"\Logs";
                if (!Directory.Exists(logFileFolder))
                    Directory.CreateDirectory(logFileFolder);

                String logFilePath = logFileFolder + @"\" + logFile;

                FileInfo fi = new FileInfo(logFilePath);
                // Once the file reaches the cap it is deleted and the message starts a new file,
                // so all earlier entries are lost and no backup is kept.
                if (fi.Exists && fi.Length >= maxFileSize)
                {
                    fi.Delete();
                }

                // A writer is opened and closed for each message, so each line reaches the file at
                // once and no handle stays open between calls.
                using (StreamWriter w = File.AppendText(logFilePath))
                {
                    Log(logMessage, w);
                }
            }
            catch { }
        }

        private static string levelToString(LOG_LEVEL level)
        {
            // The labels for all four defined levels are five characters long, so message text
            // starts at the same column; any other value gets an empty label.
            switch (level)
            {
                case LOG_LEVEL.DEBUG:
                    return @"DEBUG";
                case LOG_LEVEL.INFO:
                    return @"INFOR";
                case LOG_LEVEL.WARNING:
                    return @"WARNG";
                case LOG_LEVEL.ERROR:
                    return @"ERROR";
            }
            return "";
        }

        /// <summary>
        /// Actually logs. Called by LogWrite.
        /// </summary>
        /// <param name="logMessage"></param>
        /// <param name="txtWriter"></param>
        private static void Log(string logMessage, TextWriter txtWriter)
        {
            try
            {
                // Invariant culture keeps the timestamp the same on every locale: month/day/year,
                // then 24-hour time with milliseconds after a colon, then an arrow and the
                // labelled message.
                txtWriter.WriteLine("{0} -> {1}", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss:fff", DateTimeFormatInfo.InvariantInfo), logMessage);
            }
            catch { }
        }

        public static string GetLogFolderPath()
        {
            // Builds the same path that LogWrite uses but does not create it, so the folder may
            // not exist until the first line is logged.
            return appDataPath + @"\Logs";
        }
    }
}
