/*
 * Models an outgoing message addressed to a machine and user, whose details carry a single msg
 * string in the form command?key=value&key=value. Set builds that string, and getCommand and
 * getParams hand it to MessageParser to split it again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalvaBex.Common
{
    public class SendMessageModel
    {
        public string message_type { get; set; }
        public MessageDetails message_details { get; set; }
        public string to_machine_id { get; set; }
        public string to_username { get; set; }
    }

    public class MessageDetails
    {
        public string msg { get; set; }
        public string viewer_username { get; set; }
        public string viewer_topicid { get; set; }

        /// <summary>
        /// Empty defaults make both ShouldSerialize checks false until a username or topic ID is
        /// set.
        /// </summary>
        public MessageDetails()
        {
            msg = string.Empty;
            viewer_username = string.Empty;
            viewer_topicid = string.Empty;
        }

        /// <summary>
        /// Follows the ShouldSerialize&lt;Property&gt; naming convention, so a serializer that
        /// honours it leaves out an empty viewer_username; the same holds for viewer_topicid below.
        /// </summary>
        public bool ShouldSerializeviewer_username()
        {
            return !string.IsNullOrEmpty(viewer_username);
        }

        public bool ShouldSerializeviewer_topicid()
        {
            return !string.IsNullOrEmpty(viewer_topicid);
        }

        public string getCommand()
        {
            return MessageParser.getCommand(msg);
        }

        public Dictionary<string, string> getParams()
        {
            return MessageParser.getParams(msg);
        }

        /// <summary>
        /// Joins parameters in dictionary enumeration order with no escaping: Set("open", {a=1,
        /// b=2}) gives "open?a=1&amp;b=2", and an empty dictionary gives just "open".
        /// </summary>
        public void Set(string command, Dictionary<string, string> commandParams)
        {
            StringBuilder builder = new StringBuilder(command);
            int index = 0;
            foreach (KeyValuePair<string,string> item in commandParams)
            {                
                builder.Append(index == 0 ? "?" : "&");
                builder.Append(item.Key + "=" + item.Value);
                index++;
            }
            msg = builder.ToString();
        }
    }
}
