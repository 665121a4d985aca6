/*
 * Maps a JSON object of per-computer remote-session options onto properties through snake_case
 * keys. Every value is kept as a raw string, with no conversion to booleans here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CalvaBex.Common
{
    public class UserComputerSetting
    {
        [JsonProperty("blank_host_screen")]
        public string BlankHostScreen { get; set; }
        [JsonProperty("block_remote_input")]
        public string BlockRemoteInput { get; set; }
        [JsonProperty("file_transfer")]
        public string FileTransfer { get; set; }
        [JsonProperty("hide_tray")]
        public string HideTray { get; set; }
        [JsonProperty("remote_print")]
        public string RemotePrint { get; set; }
        [JsonProperty("remote_reboot")]
        public string RemoteReboot { get; set; }
        [JsonProperty("sys_auth")]
        public string SysAuth { get; set; }
    }
}
