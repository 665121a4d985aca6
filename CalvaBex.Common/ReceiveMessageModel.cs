using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaBex.Common
{
    /// <summary>
    /// This is an API model for messages sent by the CalvaBex system.
    /// </summary>
    [Serializable]
    public class ReceiveMessageModel
    {
        /// <summary>
        /// This is the message sent from the controlling computer to this computer.
        /// </summary>
        /// <example>
        /// The format is:
        /// <code>getsnapshot?w=1024&amp;h=1024</code>
        /// This will request the copy of the desktop screen of the CalvaBex Host with total size of 1024 x 1024.
        /// </example>
        public string msg { get; set; }
        /// <summary>
        /// This is the machine ID of the machine that is sending the message. 
        /// </summary>
        /// <remarks>
        /// This field is to be used when sending any response back to the remote host.
        /// </remarks>
        public string from_machine_id { get; set; }
        /// <summary>
        /// This is the username of the account (topic ID) that is also sending the message.
        /// </summary>
        public string from_username { get; set; }
        /// <summary>
        /// This is the username of the original account (topic ID) that has sent the message.
        /// </summary>
        /// <remarks>
        /// If this value is empty, use <i>from_username</i> to send back the response.
        /// </remarks>
        public string viewer_username { get; set; }
        /// <summary>
        /// This is the topic ID of the original account (topic ID) that has sent the message.
        /// </summary>
        /// <remarks>
        /// If this value is empty, use <i>from_username</i> to send back the response.
        /// </remarks>
        public string viewer_topicid { get; set; }

        /// <summary>
        /// This extracts the command from the message that was sent.
        /// </summary>
        /// <example>
        /// For message '<i>getsnapshot?w=1024&amp;h=1024</i>', getCommand returns '<i>getsnapshot</i>'
        /// </example>
        public string getCommand()
        {
            return MessageParser.getCommand(msg);
        }

        /// <summary>
        /// Replies go to viewer_topicid when it is set, otherwise to from_username.
        /// </summary>
        public string getReplyToUserName()
        {
            if (!string.IsNullOrEmpty(viewer_topicid))
            {
                return viewer_topicid;
            }
            return from_username;
        }

        public Dictionary<string, string> getParams()
        {
            return MessageParser.getParams(msg);
        }

        public static bool GetBoolParam(Dictionary<string, string> msgParams, string paramName, bool defaultValue = false)
        {
            bool value = defaultValue;
            if (msgParams != null && msgParams.ContainsKey(paramName))
            {
                // Only "true", in any case, gives true; any other value present gives false, not
                // the default.
                value = (msgParams[paramName].ToLower() == "true");
            }
            return value;
        }

        public static int GetIntParam(Dictionary<string, string> msgParams, string paramName, int defaultValue = 0)
        {
            int value = defaultValue;
            if (msgParams != null && msgParams.ContainsKey(paramName))
            {
                // If parsing fails, TryParse sets value to 0, so a malformed number gives 0 rather
                // than defaultValue.
                int.TryParse(msgParams[paramName], out value);
            }
            return value;
        }

        public static string GetStringParam(Dictionary<string, string> msgParams, string paramName, string defaultValue = "")
        {
            string value = defaultValue;
            if (msgParams != null && msgParams.ContainsKey(paramName))
            {
                value = msgParams[paramName];
            }
            return value;
        }

        /// <summary>
        /// msg may be empty but not null; both sender fields must be non-empty.
        /// </summary>
        public bool isValid()
        {
            return (msg != null && !string.IsNullOrEmpty(from_machine_id) && !string.IsNullOrEmpty(from_username));
        }

        public void AddParam(string key, string value)
        {
            // Always joins with '&', so the added pair is parsed only if msg already has a '?'.
            // The key and value are not escaped.
            msg = msg + "&" + key + "=" + value;
        }

        public static string GetMachineNamefromStartParams(string startParamPath)
        {
            string deviceName = string.Empty;
            try
            {
                if (Directory.Exists(startParamPath))
                {
                    DirectoryInfo dir = new DirectoryInfo(startParamPath);
                    // The device name is taken from the name of the first .txt file found; which
                    // file comes first when there are several is not defined.
                    FileInfo[] files = dir.GetFiles("*.txt");
                    if (files?.Length > 0)
                        deviceName = Path.GetFileNameWithoutExtension(files[0].FullName);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Auto login checking start param file reading exception: " + ex.Message);
            }
            return deviceName;
        }

        /// <summary>
        /// Parses msg again on every call.
        /// </summary>
        public bool IsKeyExists(string key)
        {
            return getParams().ContainsKey(key);
        }
    }
}
