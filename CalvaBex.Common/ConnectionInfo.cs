/*
 * Holds per-machine connection state and credentials and packs itself into a ConnectionSetting by
 * serializing to JSON and Base64-encoding the UTF-8 bytes; ConnectionSetting.GetConnectionInfo
 * reverses this step.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace CalvaBex.Common
{
	public class ConnectionInfo
	{
		[JsonProperty("authenticated")]
		public bool Authenticated { get; set; }

		[JsonProperty("winAuth")]
		public bool WinAuth { get; set; }

		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		[JsonProperty("lastConnectionId")]
		public long LastConnectionId { get; set; }

		[JsonProperty("failCount")]
		public int FailCount { get; set; }

		[JsonProperty("lastTryEpochSeconds")]
		public long LastTryEpochSeconds { get; set; }

		public ConnectionSetting GetConnectionSetting(string machineId)
		{
			var setting = new ConnectionSetting() { MachineId = machineId };
			var json = JsonConvert.SerializeObject(this);
			// Info carries every JSON property, Password and the fail counters included, so
			// decoding restores the whole object.
			setting.Info = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
			return setting;
		}

		/// <summary>
		/// Clears only the credential fields; LastConnectionId, FailCount and LastTryEpochSeconds
		/// keep their values.
		/// </summary>
		public void ResetAuthParams()
		{
			Authenticated = false;
			WinAuth = false;
			UserName = string.Empty;
			Password = string.Empty;
	 }
	}
}
