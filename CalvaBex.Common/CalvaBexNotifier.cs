/*
 * Lets processes signal each other through one named, machine-wide manual-reset event, and turns
 * each signal into an in-process OnRegistrationStatusUpdate call. Start opens the event, or
 * creates it with an access rule for the logged-on user, then starts a background thread that
 * waits on it in one-second slices. NotifyRegistrationStatusUpdate sets the same event. The
 * singleton Instance holds the handle, the exit flag and the thread, and the static thread method
 * reads all three.
 */
using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CalvaBex.Common
{
    public class CalvaBexNotifier
    {
        public static CalvaBexNotifier Instance = new CalvaBexNotifier();
        private const string RegistrationStatusUpdateEvent = "Global\\CalvaBexRegStatusUpdate";

        private EventWaitHandle ewhRegistrationStatusUpdate;

        /// <summary>
        /// True means stopped. It starts true so Start runs its setup, and Stop sets it back to
        /// true to end the thread's loop.
        /// </summary>
        private bool exit = true;
        private Thread statusCheckThread = null;
        
        public event Action OnRegistrationStatusUpdate;

        private CalvaBexNotifier()
        {

        }

        /// <summary>
        /// Returns false when the event does not exist yet, because OpenExisting then throws and
        /// the exception is logged as a warning. Start then falls back to creating the event.
        /// </summary>
        private bool OpenRegistrationStatusUpdateEvent()
        {            
            try
            {
                ewhRegistrationStatusUpdate = EventWaitHandle.OpenExisting(RegistrationStatusUpdateEvent);                
                LogWriter.Debug("Open RegistrationStatusUpdateEvent success!!");
                return ewhRegistrationStatusUpdate != null;
            }
            catch (Exception ex)
            {
                LogWriter.Warning("Exception while OpenRegistrationStatusUpdateEvent: " + ex.Message);                
            }

            return false;
        }

        /// <summary>
        /// Creates the event only when a logged-on user name is found, so a null or empty name
        /// leaves the handle null and gives false. If another process created the event first, the
        /// constructor opens that one and the given security is not applied.
        /// </summary>
        private bool CreateRegistrationStatusUpdateEvent()
        {
            try
            {
                string loggedInUserName = WindowsSessionHelper.GetLogonCurrentUserName();
                EventWaitHandleSecurity security = new EventWaitHandleSecurity();

                if (!string.IsNullOrEmpty(loggedInUserName))
                {
                    LogWriter.Debug("Logon user name: " + loggedInUserName);
                    EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(loggedInUserName, EventWaitHandleRights.Modify | EventWaitHandleRights.ReadPermissions | EventWaitHandleRights.Synchronize, AccessControlType.Allow);                    
                    security.AddAccessRule(rule);                

                    bool createdNew;

                    // Manual reset keeps the event signalled until a listener calls Reset, so a
                    // Set that lands between two waits is not lost.
                    ewhRegistrationStatusUpdate = new EventWaitHandle(false, EventResetMode.ManualReset, RegistrationStatusUpdateEvent, out createdNew, security);
                    LogWriter.Info("Create RegistrationStatusUpdateEvent success!!");
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception while CreateRegistrationStatusUpdateEvent: " + ex.Message);
            }
            
            return ewhRegistrationStatusUpdate != null;
        }

        private void CreateStatusCheckThread()
        {
            statusCheckThread = new Thread(StatusCheckThread);
            statusCheckThread.Start();
        }
        private static void StatusCheckThread()
        {
            LogWriter.Info("CalvaBexNotifier: Starting notifier status check thread");

            while (!Instance.exit && Instance.ewhRegistrationStatusUpdate != null)
            {
                try
                {
                    if (!Instance.ewhRegistrationStatusUpdate.WaitOne(1000))
                    {
                        if (Instance.exit)
                            break;
                        else
                            continue;
                    }

                    LogWriter.Info("CalvaBexNotifier: Registration status update event triggered");

                    if (Instance.ewhRegistrationStatusUpdate == null)
                        break;

                    // The event is reset before the handlers are called, so a Set made while they
                    // run starts a new round instead of being cleared.
                    Instance.ewhRegistrationStatusUpdate.Reset();

                    if (Instance.exit)
                        break;

                    if (Instance.OnRegistrationStatusUpdate != null)
                    {
                        LogWriter.Info("CalvaBexNotifier: notifying all...");
                        // Handlers run on this thread. An exception from one is logged and the
                        // loop goes on waiting.
                        Instance.OnRegistrationStatusUpdate();
                    }                    
                }
                catch (Exception ex)
                {
                    LogWriter.Error("Exception in status check thread: " + ex.Message);
                }
            }

            LogWriter.Info("CalvaBexNotifier: Notifier status check thread stopped");
        }

        /// <summary>
        /// When Start has run, the signal also reaches this process's own thread, so local handlers
        /// fire too. Before Start, or after Stop, the handle is null and the call does nothing.
        /// </summary>
        public void NotifyRegistrationStatusUpdate()
        {
            LogWriter.Debug("Notifying registration status update");
            SetRegistrationStatusEvent();
        }

        private void SetRegistrationStatusEvent()
        {
            LogWriter.Debug("SetRegistrationStatusEvent");
            if (ewhRegistrationStatusUpdate == null)
                return;

            try
            {
                ewhRegistrationStatusUpdate.Set();
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception on registration status update: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true at once if already running. It fails only when the event can be neither
        /// opened nor created, and then leaves exit true so a later Start retries.
        /// </summary>
        public bool Start()
        {
            if (!exit)
                return true;

            if (!OpenRegistrationStatusUpdateEvent())
                if (!CreateRegistrationStatusUpdateEvent())
                    return false;

            exit = false;
            CreateStatusCheckThread();
            
            return true;
        }

        public bool Stop()
        {
            if (exit)
                return true;

            // The thread leaves on its next wait timeout, or on the exception its wait raises once
            // the handle below is closed. It is joined, unless Stop runs on it, so a Start that
            // follows cannot leave it running beside a new one.
            exit = true;

            if (ewhRegistrationStatusUpdate != null)
            {
                ewhRegistrationStatusUpdate.Close();
                ewhRegistrationStatusUpdate = null;
            }

            if (statusCheckThread != null && statusCheckThread != Thread.CurrentThread)
            {
                statusCheckThread.Join();
            }

            return true;
        }

   
    }
}
