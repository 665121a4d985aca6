/*
 * Per-machine session options stored in settings.json. ViewerFileStorage matches entries on
 * MachineName, which is written to JSON as "machineID", and Authentication nests the remember
 * flag, personal key and credentials.
 */
using Newtonsoft.Json;

namespace CalvaBex.Common
{
	public class SessionSetting
	{
		[JsonProperty("machineID")]
		public string MachineName { get; set; }

		[JsonProperty("authentication")]
		public SessionSettingAuthentication Authentication { get; set; }
	}

	public class SessionSettingAuthentication
	{
		[JsonProperty("remember")]
		public bool Remember { get; set; }

		[JsonProperty("personalKey")]
		public string PersonalKey { get; set; }

		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }
	}
}
