/*
 * Watches settings.json and invokes SettingsFileChanged when registration validity flips. Start
 * reads the current state, starts a FileSystemWatcher on last-write changes and notifies once if
 * registration is already valid. A change event starts a one-second timer unless it is already
 * running, so a burst of writes causes one re-read. The timer handler stops itself, reloads
 * through ViewerStorageFactory.DefaultStorage and notifies only when IsRegistrationValid changes.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace CalvaBex.Common
{
	public class ViewerSettingsFileMonitor
	{
		static string settingsPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			JalveraAppDef.GetProductName(),
			"settings.json");

		public static ViewerSettingsFileMonitor Instance = new ViewerSettingsFileMonitor();

		public Action SettingsFileChanged {get; set;}

		System.Timers.Timer scheduleTimer = new System.Timers.Timer();
		readonly object scheduleLock = new object();
		public bool IsRegistrationValid;
		RegistrationData currentRegData;
		ViewerSettingsFileMonitor()
		{
			// AutoReset stays true, but the handler stops the timer first, so each scheduling
			// yields one read.
			scheduleTimer.Interval = 1 * 1000;
			scheduleTimer.Elapsed += ScheduleTimer_Elapsed;
		}

		private void ScheduleTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			lock (scheduleLock)
			{
				try
				{
					LogWriter.Info("File change read schedule triggered.");
					scheduleTimer.Stop();
					RegistrationData regData;
					var regValid = getRegistrationValid(out regData);
					// regDataChanged is only logged; new registration data with unchanged validity
					// neither notifies nor updates currentRegData.
					var regDataChanged = (regData != null && !regData.Equals(currentRegData));
					LogWriter.Debug("Registration valid: " + regValid +
						", Registration data changed: " + regDataChanged);
					if (IsRegistrationValid != regValid)
					{
						LogWriter.Info("Settings File Monitor Triggered - Changed Data");
						IsRegistrationValid = regValid;
						currentRegData = regData;
						NotifyRegistrationUpdate();
					}
				}
				catch (Exception ex)
				{
					LogWriter.Error("Exception while settings file read scheduler: " + ex.Message);
				}
			
			}
		}

		private static FileSystemWatcher watcher;

		public void Start()
		{
			RegistrationData rd;
			// Check at start up
			IsRegistrationValid = getRegistrationValid(out rd);
			// Start watcher
			watcher = new FileSystemWatcher();
			// The watcher targets the folder, with a file-name filter. The Path setter throws
			// ArgumentException if that folder does not exist.
			watcher.Path = Path.GetDirectoryName(settingsPath);
			watcher.Filter = Path.GetFileName(settingsPath);
			watcher.NotifyFilter = NotifyFilters.LastWrite;
			watcher.Changed += OnChanged;
			watcher.EnableRaisingEvents = true;
			NotifyOnRegistrationValid(); // Notify initial values in the viewer
		}

		private void NotifyOnRegistrationValid()
		{
			if (IsRegistrationValid)
			{
				NotifyRegistrationUpdate();
			}
		}


		private void OnChanged(object sender, FileSystemEventArgs e)
		{
			// Only Changed events schedule a read; the LastWrite filter already limits what
			// arrives.
			if (e.ChangeType != WatcherChangeTypes.Changed)
			{
				return;
			}
			lock (scheduleLock)
			{
				if (scheduleTimer.Enabled == false)
				{
					LogWriter.Debug("Scheduling file read");
					scheduleTimer.Start();
				}
			}
		}

		private void NotifyRegistrationUpdate()
		{
			LogWriter.Debug("NotifyRegistrationUpdate");
			//Notify the host/owner about update
			SettingsFileChanged?.Invoke();
		}

		/// <summary>
		/// True only if the stored valid flag is set, registration data is present and
		/// regData.isValid() passes. LoadSettings runs first so the check uses the file's current
		/// contents, and any exception is logged and gives false.
		/// </summary>
		private bool getRegistrationValid(out RegistrationData regData)
		{
			regData = null;
			try
			{
				ViewerStorageFactory.DefaultStorage.LoadSettings();
				if (ViewerStorageFactory.DefaultStorage.IsRegistrationValid() &&
					ViewerStorageFactory.DefaultStorage.GetRegistrationData(out regData) &&
					regData.isValid())
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				LogWriter.Error("Exception while checking registration data: " + ex.Message);
			}
			return false;
		}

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
