/*
 * Takes a download URL as the first command-line argument, saves that file next to the running
 * executable, and runs it as a hidden setup only when SignatureCheck.IsSignedBySamePublisher
 * returns true. OnStartup checks the argument and passes it to DownloadFilefromUrl.
 * DownloadFilefromUrl downloads the file, runs the check, launches the file through StartProcess,
 * deletes it and ends the process. Every path in the shown code ends in exit, which calls
 * Environment.Exit: code 0 means the setup was launched and waited on, and 1 means a step failed.
 */
using System;
using System.Net;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Diagnostics;


namespace PluginInstaller
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs eaArgs)
        {
            LogWriter.Info($"***Starting App***");
            string[] aArgs = eaArgs.Args;
            if (aArgs.Length == 0)
            {
                LogWriter.Info($"No Commandline Argument received.");
                exit();
            }
            else
            {
                string sDownloadURL = aArgs[0];
                LogWriter.Info($"Received Commandline Argument: {sDownloadURL}");
                // exit ends the process through Environment.Exit, so a blank argument never
                // reaches DownloadFilefromUrl.
                if (string.IsNullOrWhiteSpace(sDownloadURL))
                {
                    LogWriter.Info($"Received Commandline Argument is empty.");
                    exit();
                }
                DownloadFilefromUrl(sDownloadURL);
            }
        }

        private void DownloadFilefromUrl(string downloadUrl)
        {
            try
            {
                // The local name is the last segment of the URL, so a URL ending in
                // /files/setup.exe is saved as setup.exe in this executable's folder.
                string sFileDownloadPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.GetFileName(downloadUrl));
                LogWriter.Info($"File download started in to the path: {sFileDownloadPath}");
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(downloadUrl, sFileDownloadPath);
                }
                LogWriter.Info($"File download completed in to the path: {sFileDownloadPath}");
                // && short-circuits: when the signature check returns false, StartProcess is never
                // called and bInstalled stays false.
                bool bInstalled = SignatureCheck.IsSignedBySamePublisher(sFileDownloadPath) && StartProcess(sFileDownloadPath);
                // The file is deleted whether or not it was run, and a failed delete is only
                // logged, so it cannot change the exit code.
                try
                {
                    File.Delete(sFileDownloadPath);
                    LogWriter.Info($"Deleted the downloaded file.");
                }
                catch (Exception eaEx)
                {
                    LogWriter.Error("Exception in file delete: " + eaEx.ToString());
                }
                exit(bInstalled ? 0 : 1);
            }
            catch (Exception ex)
            {
                // Exceptions from the download or the signature check land here and end the
                // process with code 1.
                LogWriter.Error("Exception on file download: " + ex.ToString());
                exit(1);
            }
        }

        private bool StartProcess(string path)
        {
            LogWriter.Info($"Setup file launching started.");
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The setup receives /S and a /D= value set to the folder holding this executable.
            startInfo.Arguments = "/S /D=" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = path;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = false;
            startInfo.UseShellExecute = false;
            // Success means only that Process.Start and WaitForExit did not throw; the setup's own
            // exit code is not read.
            try
            {
                Process proc = Process.Start(startInfo);
                proc.WaitForExit();
                LogWriter.Info($"Setup file completed successfully.");
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in starting the setup file : " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// The default code is 0 and callers pass 1 for failure; Environment.Exit ends the process
        /// at once, so nothing after a call to exit runs.
        /// </summary>
        private void exit(int exitCode = 0)
        {
            LogWriter.Info($"***Exiting App***");
            Environment.Exit(exitCode);
        }
    }
}
