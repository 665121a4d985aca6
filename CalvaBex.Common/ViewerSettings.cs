/*
 * JSON models read and written whole by ViewerFileStorage: SettingsData for settings.json and
 * ViewerSettings for viewerSettings.json. A key missing from the file leaves its list or object
 * null, or its value zero or false, so the storage creates lists on demand.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CalvaBex.Common
{
	class SettingsData
	{
		[JsonProperty("registration")]
		public RegistrationData Registration { get; set; }

		[JsonProperty("isRegistrationValid")]
		public bool IsRegistrationValid { get; set; }

		[JsonProperty("inactivityTimeout")]
		public int InactivityTimeout { get; set; }

		[JsonProperty("recordingFilePath")]
		public string RecordingFilePath{ get; set; }

		[JsonProperty("enableRecording")]
		public bool EnableRecording { get; set; }

		[JsonProperty("recordingSizeLimit")]
		public int RecordingSizeLimit { get; set; }

		[JsonProperty("sessionSettings")]
		public List<SessionSetting> SessionSettings { get; set; }
	}

	class ViewerSettings
	{
		[JsonProperty("isRememberMe")]
		public bool IsRememberMe { get; set; }

		[JsonProperty("userTypeInfo")]
		public UserTypeInfo UserTypeInfo { get; set; }

		[JsonProperty("userComputerSettings")]
		public UserComputerSetting UserComputerSettings { get; set; }

		[JsonProperty("accounts")]
		public List<string> Accounts { get; set; }

		[JsonProperty("groups")]
		public List<Group> Groups { get; set; }
	}
	/// <summary>
	/// Group has no parameterless constructor, so Newtonsoft fills it through this constructor by
	/// matching the parameter names to the JSON keys without regard to case.
	/// </summary>
	public class Group
	{
		public string Id;
		public bool IsExpanded;

		public Group(string id, bool isExpanded)
		{
			Id = id;
			IsExpanded = isExpanded;
		}
	}
}
