/*
 * The constructor makes Registration, Features and AccessControlSettings non-null and sets fixed
 * defaults, so a new object needs no null checks. UDPSwitchDelay is JsonIgnore, so it is never
 * written to JSON and stays 3 after deserialization unless code sets it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalvaBex.Common
{
    public class Settings
    {
		[JsonProperty("registration")]
		public RegistrationData Registration { get; set; }

		[JsonProperty("isRegistrationValid")]
		public bool IsRegistrationValid { get; set; }

		[JsonProperty("configuredAsHost")]
		public bool ConfiguredAsHost { get; set; }

		[JsonProperty("enableHost")]
		public bool EnableHost { get; set; }

		[JsonIgnore()]
        public int UDPSwitchDelay { get; set; }

		[JsonProperty("features")]
		public JalveraAppFeatures Features { get; set; }

		[JsonProperty("accessControlSettings")]
		public HostAccessControlSettings AccessControlSettings { get; set; }

		public Settings()
        {
			Registration = new RegistrationData();
			Features = new JalveraAppFeatures();
			AccessControlSettings = new HostAccessControlSettings();
			UDPSwitchDelay = 3;
            IsRegistrationValid = false;
			ConfiguredAsHost = false;
            EnableHost = false;
		}
    }

	/// <summary>
	/// Internal JSON wrappers; the key "preferredServer" maps to PreferedRelayServer.
	/// </summary>
	internal class ProxySettings
	{
		[JsonProperty("nearestServers")]
		public ProxyServers NearestServers { get; set; }

		[JsonProperty("preferredServer")]
		public string PreferedRelayServer { get; set; }
	}

	internal class ConnectionSettings
	{
		[JsonProperty("connectionSettings")]
		public List<ConnectionSetting> ConnectionSetting { get; set; }
	}
}
