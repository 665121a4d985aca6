/*
 * Watches the host settings.json file and raises a registration status notification when the
 * registration's validity changes, or when its data changes while valid. Start reads the current
 * validity and begins watching last-write changes; each change event starts a one-second timer
 * unless it is already running, so a burst of events leads to one read. When the timer fires it
 * stops itself, reloads the settings through StorageFactory.DefaultStorage and compares the result
 * with the stored state, with scheduleLock serialising event handling and the read.
 */
using System;
using System.IO;
using System.Timers;

namespace CalvaBex.Common
{
    public class SettingsFileMonitor
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default; the
        /// Elapsed handler stops it, so it fires once per start.
        /// </summary>
        private Timer scheduleTimer = new Timer();
        private readonly object scheduleLock = new object();
        private static FileSystemWatcher watcher;
        private static string settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), JalveraAppDef.GetProductName(), "settings.json");
        private RegistrationData currentRegData;
        public static SettingsFileMonitor Instance = new SettingsFileMonitor();
        public bool IsRegistrationValid;

        private SettingsFileMonitor()
        {
            scheduleTimer.Interval = 1000; //1 sec
            scheduleTimer.Elapsed += ScheduleTimer_Elapsed;
        }

        private void ScheduleTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (scheduleLock)
            {
                try
                {
                    LogWriter.Info("File change read schedule triggered.");
                    // Stopping before the read means a change event that waits on scheduleLock
                    // during the read starts a fresh timer afterwards, so that later write is read
                    // too.
                    scheduleTimer.Stop();
                    RegistrationData newRegData = null;
                    bool registrationValid = getRegistrationValid(out newRegData);
                    // A null result, as when registration is invalid, never counts as a change.
                    // currentRegData is null after Start, so the first read that finds valid data
                    // counts as changed.
                    bool regDataChanged = newRegData != null && !newRegData.Equals(this.currentRegData);
                    LogWriter.Debug("Registration valid: " + registrationValid + ", Registration data changed: " + regDataChanged);
                    // Example: valid to invalid, invalid to valid, or valid to valid with new data
                    // notifies; invalid to invalid does not, even if the data differs.
                    if (this.IsRegistrationValid != registrationValid || (this.IsRegistrationValid && regDataChanged))
                    {
                        LogWriter.Info("Settings changed. registration data is " + ((registrationValid == true) ? "valid" : "invalid"));
                        this.IsRegistrationValid = registrationValid;
                        this.currentRegData = newRegData;
                        NotifyRegistrationUpdate();
                    }
                }
                catch (Exception exp)
                {
                    LogWriter.Error("Exception while settings file read scheduler: " + exp.Message);
                }
            }
        }

        public void Start()
        {
            RegistrationData regData = null;
            this.IsRegistrationValid = getRegistrationValid(out regData);
            //File change Monitor
            watcher = new FileSystemWatcher();
            watcher.Path = Path.GetDirectoryName(settingsPath);
            watcher.Filter = Path.GetFileName(settingsPath);
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Changed += OnChanged;
            watcher.EnableRaisingEvents = true;
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                lock (scheduleLock)
                {
                    // The timer is not restarted while pending, so the read happens one second
                    // after the first event of a burst, not the last.
                    if (!scheduleTimer.Enabled)
                    {
                        LogWriter.Debug("Scheduling file read");
                        scheduleTimer.Start();
                    }
                }
            }
        }

        private static void NotifyRegistrationUpdate()
        {
            LogWriter.Debug("NotifyRegistrationUpdate");
            CalvaBexNotifier.Instance.NotifyRegistrationStatusUpdate();
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits: regData is only fetched once both flags are true,
        /// and isValid is called only when GetRegistrationDataHost returned true. Any exception
        /// yields false.
        /// </summary>
        private bool getRegistrationValid(out RegistrationData regData)
        {
            regData = null;
            try
            {
                StorageFactory.DefaultStorage.LoadSettings();
                bool regValid = StorageFactory.DefaultStorage.IsRegistrationValidHost() && StorageFactory.DefaultStorage.IsRegisteredAsHost() && StorageFactory.DefaultStorage.GetRegistrationDataHost(out regData) && regData.isValid();
                return regValid;
            }
            catch (Exception exp)
            {
                LogWriter.Error("Exception while checking registration data: " + exp.Message);
            }
            return false;
        }

        /// <summary>
        /// Detaches the handler, disposes the watcher and stops a pending read; Start reads the
        /// validity again.
        /// </summary>
        public void Stop()
        {
            if (watcher != null)
            {
                watcher.Changed -= OnChanged;
                watcher.Dispose();
                watcher = null;
            }
            scheduleTimer.Stop();
        }
    }
}
