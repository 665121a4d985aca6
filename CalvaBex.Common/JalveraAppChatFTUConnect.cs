/*
 * Holds the launch data for the chat and transfer tools and turns it into their single
 * command-line argument. It also holds two shared definitions: the product name and the default
 * feature switches. Each builder joins the values into a query-style string, strips double quotes
 * from them and wraps the result in quotes, so the tool gets one argument. The four builders
 * differ only in the action, start_host_machine or connect_to_host_machine, and in socketCount: 1
 * for chat and 2 for the transfer tool.
 */
using System;
using System.IO;

namespace CalvaBex.Common
{
    public class JalveraAppChatFTUStartParam
    {
        public string ReferenceID { get; set; }
        public string Server { get; set; }
        public string UserName { get; set; }
        public string MachineId { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// A null value becomes empty and every double quote is removed, so no value can end the
        /// quoted argument early. For example, a value written a"b becomes ab.
        /// </summary>
        private static string Arg(string value)
        {
            return (value ?? string.Empty).Replace("\"", string.Empty);
        }

        public string GetAppChatCommandSever()
        {
            string cmd = "action=start_host_machine&serverEndpoint=wss://" + Arg(this.Server) + "/proxy/connect&username=" + Arg(this.UserName) + "&machine_id=" + Arg(this.MachineId) + "&aesKey=" + Arg(this.UserName) + "&token=" + Arg(this.Token) + "&socketCount=1";
            cmd = "\"" + cmd + "\"";
            return cmd;
        }

        /// <summary>
        /// Client counterpart of the server string; only the action differs.
        /// </summary>
        public string GetAppChatCommandClient()
        {
            string cmd = "action=connect_to_host_machine&serverEndpoint=wss://" + Arg(this.Server) + "/proxy/connect&username=" + Arg(this.UserName) + "&machine_id=" + Arg(this.MachineId) + "&aesKey=" + Arg(this.UserName) + "&token=" + Arg(this.Token) + "&socketCount=1";
            cmd = "\"" + cmd + "\"";
            return cmd;
        }

        /// <summary>
        /// Same layout as the chat server string, except socketCount=2.
        /// </summary>
        public string GetAppFTUCommandSever()
        {
            string cmd = "action=start_host_machine&serverEndpoint=wss://" + Arg(this.Server) + "/proxy/connect&username=" + Arg(this.UserName) + "&machine_id=" + Arg(this.MachineId) + "&aesKey=" + Arg(this.UserName) + "&token=" + Arg(this.Token) + "&socketCount=2";
            cmd = "\"" + cmd + "\"";
            return cmd;
        }

        public string GetAppFTUCommandClient()
        {
            string cmd = "action=connect_to_host_machine&serverEndpoint=wss://" + Arg(this.Server) + "/proxy/connect&username=" + Arg(this.UserName) + "&machine_id=" + Arg(this.MachineId) + "&aesKey=" + Arg(this.UserName) + "&token=" + Arg(this.Token) + "&socketCount=2";
            cmd = "\"" + cmd + "\"";
            return cmd;
        }

    }
    /// <summary>
    /// IsHost is static process-wide state and must be set before GetProductName is used. With true
    /// the name is "CalvaBex Performance Host".
    /// </summary>
    public class JalveraAppDef
    {
        public static bool IsHost = false;
        public const string ProductDisplayName = "CalvaBex Performance";
        public const string CodecProductName = "CalvaBexCodec";        
        /// <summary>
        /// Reads IsHost on every call, so the result follows later changes to that flag; false
        /// gives 'CalvaBex Performance Viewer'.
        /// </summary>
        public static string GetProductName()
        {
            return ProductDisplayName + " " + (IsHost ? "Host" : "Viewer");
        }
    }
    /// <summary>
    /// Feature switches serialized with Newtonsoft.Json. The JSON names differ from the
    /// CalvaBexCommandParams keys, for example "enableFileTransfer" versus "enableFT".
    /// </summary>
    public class JalveraAppFeatures
    {

        [Newtonsoft.Json.JsonProperty("enableRecording")]
        public bool EnableRecording { get; set; }

        [Newtonsoft.Json.JsonProperty("enableFileTransfer")]
        public bool EnableFileTransfer { get; set; }

        [Newtonsoft.Json.JsonProperty("enableBHS")]
        public bool EnableBHS { get; set; }

        [Newtonsoft.Json.JsonProperty("enableChat")]
        public bool EnableChat { get; set; }

        [Newtonsoft.Json.JsonProperty("enableBlockInput")]
        public bool EnableBlockInput { get; set; }

        [Newtonsoft.Json.JsonProperty("enableUDP")]
        public bool EnableUDP { get; set; }

        [Newtonsoft.Json.JsonProperty("enableHideWallPaper")]
        public bool EnableHideWallpaper { get; set; }

        [Newtonsoft.Json.JsonProperty("enableWhiteboard")]
        public bool EnableWhiteboard { get; set; }

        [Newtonsoft.Json.JsonProperty("enableTakeScreenshot")]
        public bool EnableTakeScreenshot { get; set; }

        [Newtonsoft.Json.JsonProperty("enableClipboard")]
        public bool EnableClipboard { get; set; }

        [Newtonsoft.Json.JsonProperty("enableRestart")]
        public bool EnableRestart { get; set; }

        /// <summary>
        /// Every switch starts true except EnableHideWallpaper. Newtonsoft.Json runs this
        /// constructor before filling an instance, so a switch absent from the JSON keeps its
        /// default.
        /// </summary>
        public JalveraAppFeatures()
        {
            this.EnableUDP = true;
            this.EnableRecording = true;
            this.EnableFileTransfer = true;
            this.EnableBHS = true;
            this.EnableChat = true;
            this.EnableBlockInput = true;
            this.EnableHideWallpaper = false;
            this.EnableWhiteboard = true;
            this.EnableTakeScreenshot = true;
            this.EnableClipboard = true;
            this.EnableRestart = true;
        }

        /// <summary>
        /// Booleans print as lower-case 'true' or 'false'. The output reads like 'UDP: true,
        /// Recording: true, ...' and has eleven entries.
        /// </summary>
        public override string ToString()
        {
            return "UDP: " + this.EnableUDP.ToString().ToLower()
                + ", Recording: " + this.EnableRecording.ToString().ToLower()
                + ", File Transfer: " + this.EnableFileTransfer.ToString().ToLower()
                + ", BHS: " + this.EnableBHS.ToString().ToLower()
                + ", Chat: " + this.EnableChat.ToString().ToLower()
                + ", BlockInput: " + this.EnableBlockInput.ToString().ToLower()
                + ", Hide Wallpaper: " + this.EnableHideWallpaper.ToString().ToLower()
                + ", Whiteboard: " + this.EnableWhiteboard.ToString().ToLower()
                + ", Take Screenshot: " + this.EnableTakeScreenshot.ToString().ToLower()
                + ", Clipboard: " + this.EnableClipboard.ToString().ToLower()
                + ", Restart: " + this.EnableRestart.ToString().ToLower();
        }
    }
}
