/*
 * Holds the host's access-control options and maps them to camelCase JSON keys. The constructor
 * sets the defaults used when a field is missing from the JSON, and ToString gives a single-line
 * summary with booleans in lowercase.
 */
using Newtonsoft.Json;
namespace CalvaBex.Common
{
    /// <summary>
    /// Describes host access control features and authentication scheme to be used
    /// </summary>
    public class HostAccessControlSettings
    {
        [JsonProperty("enablePersonalKeyAuthentication")]
        public bool EnablePersonalKeyAuthentication { get; set; }
        [JsonProperty("enableWindowsAuthentication")]
        public bool EnableWindowsAuthentication { get; set; }
        [JsonProperty("personalKey")]
        public string PersonalKey { get; set; }
        [JsonProperty("requestPermission")]
        public bool RequestPermission { get; set; }
        [JsonProperty("requestExpiryMode")]
        public int RequestExpiryMode { get; set; }


        /// <summary>
        /// The defaults are: personal-key authentication on, Windows authentication off, an empty
        /// personal key rather than null, no permission request, and expiry mode 0.
        /// </summary>
        public HostAccessControlSettings()
        {
            this.PersonalKey = string.Empty;
            this.EnablePersonalKeyAuthentication = true;
            this.EnableWindowsAuthentication = false;
            this.RequestPermission = false;
            this.RequestExpiryMode = 0;
        }

        public override string ToString()
        {
            return $"Personal Key Authentication: {this.EnablePersonalKeyAuthentication.ToString().ToLower()}, Windows Authentication: {this.EnableWindowsAuthentication.ToString().ToLower()}, Personal Key: {this.PersonalKey}, Request Permission: {this.RequestPermission.ToString().ToLower()}, Request Expiry Mode: {this.RequestExpiryMode.ToString()}";
        }
    }
}
