using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Holds User Type Info and Computer Settings
    public class UserTypeResponse
    {
        //Property String User Type Info
        [JsonProperty("user_type_info")]
        public string UserTypeInfo { get; set; }

        //Property Compute State Object
        [JsonProperty("userComputerSettings")]
        public ComputerSetting ComputerSettings { get; set; }
    }

    //Holds Computer Settings Info
    public class ComputerSetting
    {
        //Property Blank Host Screen Value
        [JsonProperty("blank_host_screen")]
        public string BlankHostScreen { get; set; }

        //Property Block Remote INput Value
        [JsonProperty("block_remote_input")]
        public string BlockRemoteInput { get; set; }

        //Property File Transfer Value
        [JsonProperty("file_transfer")]
        public string FileTransfer { get; set; }

        //Property Hide Tray Value
        [JsonProperty("hide_tray")]
        public string HideTray { get; set; }

        //Property Remote Print Value
        [JsonProperty("remote_print")]
        public string RemotePrint { get; set; }

        //Property Remote Reboot Value
        [JsonProperty("remote_reboot")]
        public string RemoteReboot { get; set; }

        //Property System Authentication Value
        [JsonProperty("sys_auth")]
        public string SysAuth { get; set; }
    }
}
