/*
 * Keeps viewer state in two JSON files under the common application data folder: settings.json
 * holds SettingsData and viewerSettings.json holds ViewerSettings. The constructor loads both into
 * memory, and getters read these copies. Every setter changes its copy under dataAccessLock, then
 * rewrites the whole file under fileAccessLock and grants all users access to it. Load errors are
 * logged and leave empty defaults, and saves return false rather than throwing. GetSessionSetting
 * reloads settings.json first, so it sees changes written by other processes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace CalvaBex.Common
{
	public class ViewerFileStorage : IViewerSettingsStorage
	{
		/// <summary>
		/// ViewerSettingsFileMonitor watches this same settings.json path.
		/// </summary>
		static string settingsPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			JalveraAppDef.GetProductName(),
			"settings.json");

		static string viewerSettingsPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			JalveraAppDef.GetProductName(),
			"viewerSettings.json");

		SettingsData settings = new SettingsData();
		ViewerSettings viewerSettings = new ViewerSettings();
		/// <summary>
		/// fileAccessLock orders the reads and writes of the files, and dataAccessLock guards the
		/// in-memory objects.
		/// </summary>
		readonly object fileAccessLock = new object();
		readonly object dataAccessLock = new object();

		public ViewerFileStorage()
		{
			LoadSettings();
			LoadViewerSettings();
		}

		/// <summary>
		/// Adds an allow rule for the World SID, with read, write, delete and attribute rights,
		/// inherited by child containers and objects. Errors are only logged, so a save still
		/// returns true when this step fails.
		/// </summary>
		public static void GrantFileAccessToAllUsers(string filePath)
		{
			try
			{
				DirectoryInfo dInfo = new DirectoryInfo(filePath);
				DirectorySecurity dSecurity = dInfo.GetAccessControl();
				dSecurity.AddAccessRule(new FileSystemAccessRule(
					new SecurityIdentifier(WellKnownSidType.WorldSid, null),
					FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData
					| FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes
					| FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes
					| FileSystemRights.WriteAttributes | FileSystemRights.Delete
					| FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
					InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
					PropagationFlags.None,
					AccessControlType.Allow));
				dInfo.SetAccessControl(dSecurity);
			}
			catch(Exception ex)
			{
				LogWriter.Error("Error granting file access to all users: " + filePath + " -> " + ex.Message);
			}
		}

		public void LoadSettings()
		{
			try
			{
				lock (fileAccessLock)
				{
					// Reset before reading, so a missing or unreadable file leaves an empty
					// SettingsData instead of the old data. FileShare.ReadWrite lets the open
					// succeed while another handle has the file open for writing.
					settings = new SettingsData();
					using (FileStream fs = new FileStream(settingsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					using (StreamReader streamReader = new StreamReader(fs))
					{
						JsonSerializer serializer = new JsonSerializer();
						settings = (SettingsData)serializer.Deserialize(streamReader, typeof(SettingsData));
					}
					// An empty file makes Deserialize return null, and this check keeps settings
					// non-null for the getters.
					if (settings == null)
					{
						settings = new SettingsData();
					}
				}
			}
			catch(Exception ex)
			{
				LogWriter.Error("Error loading settings.json: " + ex.Message);
			}
		}

		private void LoadViewerSettings()
		{
			try
			{
				lock (fileAccessLock)
				{
					// Same reset-then-read steps as LoadSettings, applied to viewerSettings.json.
					viewerSettings = new ViewerSettings();
					using (FileStream fs = new FileStream(viewerSettingsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					using (StreamReader streamReader = new StreamReader(fs))
					{
						JsonSerializer serializer = new JsonSerializer();
						viewerSettings = (ViewerSettings)serializer.Deserialize(streamReader, typeof(ViewerSettings));
					}
					if (viewerSettings == null)
					{
						viewerSettings = new ViewerSettings();
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Error("Error loading viewerSettings.json: " + ex.Message);
			}
		}

		private bool SaveSettings()
		{
			try
			{
				lock (fileAccessLock)
				{
					JsonSerializer serializer = new JsonSerializer();
					// StreamWriter creates or truncates the file. A missing folder throws
					// DirectoryNotFoundException, which is logged and turned into false.
					using (StreamWriter streamWriter = new StreamWriter(settingsPath))
					using (JsonWriter writer = new JsonTextWriter(streamWriter))
					{
						serializer.Serialize(writer, settings);
					}
					GrantFileAccessToAllUsers(settingsPath);
				}
				return true;
			}
			catch(Exception ex)
			{
				LogWriter.Error("Error saving settings.json: " + ex.Message);
			}
			return false;
		}

		private bool SaveViewerSettings()
		{
			try
			{
				lock (fileAccessLock)
				{
					JsonSerializer serializer = new JsonSerializer();
					using (StreamWriter streamWriter = new StreamWriter(viewerSettingsPath))
					using (JsonWriter writer = new JsonTextWriter(streamWriter))
					{
						serializer.Serialize(writer, viewerSettings);
					}
					GrantFileAccessToAllUsers(viewerSettingsPath);
				}
				return true;
			}
			catch (Exception ex)
			{
				LogWriter.Error("Error saving viewerSettings.json: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// True only when a Registration object is present; a file with no "registration" key
		/// yields false.
		/// </summary>
		public bool GetRegistrationData(out RegistrationData data)
		{
			lock (dataAccessLock)
			{
				data = settings.Registration;
			}
			return data != null;
		}

		public bool IsRegistrationValid()
		{
			lock(dataAccessLock)
			{
				return settings.IsRegistrationValid;
			}
		}

		public bool IsRememberMe()
		{
			lock (dataAccessLock)
			{
				return viewerSettings.IsRememberMe;
			}
		}

		/// <summary>
		/// The in-memory change stays even when the save returns false.
		/// </summary>
		public bool Register(RegistrationData data)
		{
			lock (dataAccessLock)
			{
				settings.Registration = data;
			}
			return SaveSettings();
		}

		public bool SetRegistrationValid(bool valid)
		{
			lock (dataAccessLock)
			{				
				settings.IsRegistrationValid = valid;
			}
			return SaveSettings();
		}

		public bool SetRememberMe(bool valid)
		{
			lock (dataAccessLock)
			{
				viewerSettings.IsRememberMe = valid;
			}
			return SaveViewerSettings();
		}

		public string RecordingFilePath()
		{
			lock (dataAccessLock)
			{
				return settings.RecordingFilePath;
			}
		}

		public bool EnableRecording()
		{
			lock (dataAccessLock)
			{
				return settings.EnableRecording;
			}
		}

		public int RecordingSizeLimit()
		{
			lock (dataAccessLock)
			{
				return settings.RecordingSizeLimit;
			}
		}

		public int InactivityTimeout()
		{
			lock (dataAccessLock)
			{
				return settings.InactivityTimeout;
			}
		}

		public bool SetRecordingFilePath(string filePath)
		{
			lock (dataAccessLock)
			{
				settings.RecordingFilePath = filePath;
			}
			return SaveSettings();
		}

		public bool SetInactivityTimeout(int timeout)
		{
			lock (dataAccessLock)
			{
				settings.InactivityTimeout = timeout;
			}
			return SaveSettings();
		}


		#region User Computer Settings

		public bool SetUserComputerSetting(UserComputerSetting data)
		{
			lock (dataAccessLock)
			{
				viewerSettings.UserComputerSettings = data;
			}
			return SaveViewerSettings();
		}

		public bool GetUserComputerSetting(out UserComputerSetting data)
		{
			lock (dataAccessLock)
			{
				data = viewerSettings.UserComputerSettings;
			}
			return data != null;
		}

		#endregion


		#region User Type Info Settings

		public bool SetUserTypeInfoSetting(UserTypeInfo data)
		{
			lock (dataAccessLock)
			{
				viewerSettings.UserTypeInfo = data;
			}
			return SaveViewerSettings();
		}

		public bool GetUserTypeInfoSetting(out UserTypeInfo data)
		{
			lock (dataAccessLock)
			{
				data = viewerSettings.UserTypeInfo;
			}
			return data != null;
		}

		#endregion


		#region Session Settings

		/// <summary>
		/// Upsert keyed on MachineName: the first entry equal to machineId is replaced, otherwise
		/// the setting is appended. The setting's own MachineName is not compared, so machineId "A"
		/// with a setting named "B" replaces the "A" entry with "B".
		/// </summary>
		public bool SetSessionSetting(string machineId, SessionSetting setting)
		{
			lock (dataAccessLock)
			{
				if (settings.SessionSettings == null)
				{
					settings.SessionSettings = new List<SessionSetting>();
				}
				var index = settings.SessionSettings.FindIndex(x => x.MachineName == machineId);
				if (index >= 0)
				{
					settings.SessionSettings[index] = setting;
				}
				else
				{
					settings.SessionSettings.Add(setting);
				}
			}
			return SaveSettings();
		}

		/// <summary>
		/// Reloading first means the result reflects the file, and any in-memory change whose save
		/// failed is dropped.
		/// </summary>
		public bool GetSessionSetting(string machineId, out SessionSetting data)
		{
			data = null;
			LoadSettings();
			lock (dataAccessLock)
			{
				if (settings != null && settings.SessionSettings != null)
				{
					var setting = settings.SessionSettings.Find(x => x.MachineName == machineId);
					if (setting != null)
					{
						data = setting;
					}
				}
			}
			return data != null;
		}

		public bool ClearSessionSetting()
		{
			lock (dataAccessLock)
			{
				settings.SessionSettings = new List<SessionSetting>();
			}
			return SaveSettings();
		}

		#endregion


		#region Accounts Settings
		/// <summary>
		/// Adds the address only when no exact, case-sensitive match exists, but rewrites the file
		/// either way.
		/// </summary>
		public bool AddAccount(string emailAddress)
		{
			lock (dataAccessLock)
			{
				initializeAccounts();
				if (!viewerSettings.Accounts.Any(x => x == emailAddress))
				{
					viewerSettings.Accounts.Add(emailAddress);
				}
			}
			return SaveViewerSettings();
		}

		/// <summary>
		/// Returns the stored list itself, so the caller's edits are written by the next save of
		/// viewerSettings.json.
		/// </summary>
		public List<string> GetAccounts()
		{
			initializeAccounts();
			return viewerSettings.Accounts;
		}

		private void initializeAccounts()
		{
			if(viewerSettings.Accounts == null)
			{
				viewerSettings.Accounts = new List<string>();
			}
		}
		#endregion


		#region Group Settings
		/// <summary>
		/// Remove-then-add moves the group to the end with its new state; for example, [1,2,3] with
		/// AddGroup("1", false) gives [2,3,1].
		/// </summary>
		public bool AddGroup(string id, bool isExapnded)
		{
			lock (dataAccessLock)
			{
				initializeGroup();
				var exist = viewerSettings.Groups.Find(x => x.Id == id);
				if (exist != null)
				{
					viewerSettings.Groups.Remove(exist);
				}
				viewerSettings.Groups.Add(new Group(id, isExapnded));
			}
			return SaveViewerSettings();
		}

		public List<Group> GetGroups()
		{
			initializeGroup();
			return viewerSettings.Groups;
		}

		public bool ClearGroups()
		{
			lock(dataAccessLock)
			{
				viewerSettings.Groups = new List<Group>();
			}
			return SaveViewerSettings();
		}

		/// <summary>
		/// Monitor locks are reentrant, so calling this from AddGroup while dataAccessLock is held
		/// does not block.
		/// </summary>
		private void initializeGroup()
		{
			lock (dataAccessLock)
			{
				if (viewerSettings.Groups == null)
				{
					viewerSettings.Groups = new List<Group>();
				}
			}
		}

		/// <summary>
		/// Ensures group "-1" exists and is expanded. An existing collapsed group is only flipped
		/// in memory without a save, while a missing one is added and saved through AddGroup.
		/// </summary>
		private void checkforRecentGroupExpanded()
		{
			if(viewerSettings.Groups != null)
			{
				var group = viewerSettings.Groups.Find(x => x.Id == "-1");
				if(group!=null)
				{
					if(!group.IsExpanded)
					{
						group.IsExpanded = true;
					}
				}
				else
				{
					AddGroup("-1",true);
				}
			}
			else
			{
				AddGroup("-1", true);
			}
		}
		#endregion
	}
}
