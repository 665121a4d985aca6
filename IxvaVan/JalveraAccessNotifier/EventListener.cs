using CalvaBex.Common;
using System;
using System.Diagnostics;
using System.Threading;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// Waits on a named manual-reset event through which another process asks for the whiteboard
    /// overlay, and starts the overlay when it is set.
    /// </summary>
    public static class EventListener
    {
        private const string ScribblerLaunchEvent = "Global\\CalvaBexScribblerLaunch";
        private static readonly object startLock = new object();
        private static readonly WhiteboardUtil whiteboardUtil = new WhiteboardUtil();
        private static Thread waitThread;

        /// <summary>
        /// Starts the background waiting thread on the first call; later calls do nothing.
        /// </summary>
        public static void StartWaitforScribblerLaunchThread()
        {
            lock (startLock)
            {
                if (waitThread != null)
                {
                    return;
                }
                waitThread = new Thread(WaitforScribblerLaunch);
                waitThread.IsBackground = true;
                waitThread.Start();
            }
        }

        private static void WaitforScribblerLaunch()
        {
            try
            {
                EventWaitHandle launchEvent;
                if (!EventWaitHandle.TryOpenExisting(ScribblerLaunchEvent, out launchEvent))
                {
                    launchEvent = new EventWaitHandle(false, EventResetMode.ManualReset, ScribblerLaunchEvent);
                }

                while (launchEvent.WaitOne())
                {
                    launchEvent.Reset();
                    LogWriter.Info("Whiteboard overlay requested");
                    if (Process.GetProcessesByName("ScribblerOverlay").Length == 0)
                    {
                        whiteboardUtil.StartStopWhiteboard(Process.GetCurrentProcess().Id.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in whiteboard overlay listener: " + ex.Message);
            }
        }
    }
}
