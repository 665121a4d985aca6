/*
 * Holds the fields of the SSO direct response and builds the query string for an SSO token
 * request. That request needs only a non-blank email to be valid.
 */
using Newtonsoft.Json;
using System.Text;

namespace ObriTo.Model
{
    /// <summary>
    /// Derives from SuccessResponse, so it carries Status, Code and Message as well as Email and
    /// SsoToken.
    /// </summary>
    public class SsoDirectResponse : SuccessResponse
    {
        //Property Email
        [JsonProperty("email")]
        public string Email { get; set; }

        //Property SSO Token
        [JsonProperty("ssoToken")]
        public string SsoToken { get; set; }
    }

    //Sso Sso Token Input class
    public class SsoTokenInput : BaseInput
    {
        //Default Constructor
        public SsoTokenInput()
        {
            // Only OS gets a default. Email, DeviceName and ID stay null until they are set, and
            // are then sent as empty values.
            OS = (int)OSType.WIN;
        }

        //Property Email
        [JsonProperty("email")]
        public string Email { get; set; }

        //Property Device Name
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        //Property OS
        [JsonProperty("os")]
        public int OS { get; set; }

        //Property ID
        [JsonProperty("id")]
        public string ID { get; set; }

        //Override Tostring
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendFormat("email={0}", GetUrlEncodedString(Email));
            result.Append("&");
            result.AppendFormat("device_name={0}", GetUrlEncodedString(DeviceName));
            result.Append("&");
            result.AppendFormat("os={0}", OS);
            result.Append("&");
            result.AppendFormat("id={0}", GetUrlEncodedString(ID));
            //Append extra params
            AppendExtraParams(result);
            return result.ToString();
        }

        //Override isvalid
        public override bool IsValid()
        {
            //Check email
            if (string.IsNullOrWhiteSpace(Email))
            {
                return false;
            }
            return true;
        }
    }
}
