using CalvaBex.Common;
using System;
using System.Diagnostics;
using System.IO;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// Starts the whiteboard overlay (JalveraApp\Tools\ScribblerOverlay.exe) or closes the one this
    /// instance started. WhiteboardClosed is raised when that overlay exits.
    /// </summary>
    public class WhiteboardUtil
    {
        private const string ScribblerAppName = "ScribblerOverlay.exe";
        private Process scribblerProcess;

        public event Action WhiteboardClosed;

        /// <summary>
        /// ownerProcessId is passed to the overlay as its only argument.
        /// </summary>
        public void StartStopWhiteboard(string ownerProcessId)
        {
            try
            {
                // A call while the overlay runs closes it instead of starting a second one.
                if (scribblerProcess != null && !scribblerProcess.HasExited)
                {
                    LogWriter.Info("Closing whiteboard overlay: " + scribblerProcess.Id);
                    // CloseMainWindow returns false when the overlay has no main window to close;
                    // only then is it killed.
                    if (!scribblerProcess.CloseMainWindow())
                    {
                        scribblerProcess.Kill();
                    }
                    return;
                }

                Process process = new Process();
                process.StartInfo = new ProcessStartInfo(Path.Combine(SystemUtils.GetJalveraAppDir(), "Tools", ScribblerAppName), ownerProcessId);
                process.StartInfo.UseShellExecute = false;
                process.EnableRaisingEvents = true;
                // Exited fires only because EnableRaisingEvents is set, and on a thread-pool
                // thread, so WhiteboardClosed handlers may run off the UI thread.
                process.Exited += (sender, e) =>
                {
                    scribblerProcess = null;
                    WhiteboardClosed?.Invoke();
                };
                process.Start();
                scribblerProcess = process;
                LogWriter.Info("Whiteboard overlay started: " + process.Id);
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in StartStopWhiteboard: " + ex.Message);
            }
        }
    }
}
