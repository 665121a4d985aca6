/*
 * Pairs a machine id with a Base64-encoded JSON ConnectionInfo. GetConnectionInfo throws if Info
 * is null or is not valid Base64.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace CalvaBex.Common
{
	public class ConnectionSetting
	{
		[JsonProperty("machineId")]
		public string MachineId { get; set; }

		[JsonProperty("info")]
		public string Info { get; set; }

		public ConnectionInfo GetConnectionInfo()
		{
			var bytes = Convert.FromBase64String(Info);
			return JsonConvert.DeserializeObject<ConnectionInfo>(Encoding.UTF8.GetString(bytes));
		}
	}
}
