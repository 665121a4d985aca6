using Newtonsoft.Json;
using System.Linq;
using System.Text;

namespace ObriTo.Model
{
    //Nfa Enabled Response class
    public class Sso2FAEnabledResponse : Login2FAResponse
    {
        //Property App Password
        [JsonProperty("app_password")]
        public string AppPassword { get; set; }
    }

    //Sso Login Input class
    public class SsoLoginInput : BaseInput
    {
        /// <summary>
        /// The OS value defaults to the WIN value cast to int.
        /// </summary>
        public SsoLoginInput()
        {
            OS = (int)OSType.WIN;
        }

        //Property SSO Token
        [JsonProperty("ssoToken")]
        public string SsoToken { get; set; }

        //Property UserName
        [JsonProperty("username")]
        public string UserName { get; set; }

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
            result.AppendFormat("ssoToken={0}", GetUrlEncodedString(SsoToken));
            result.Append("&");
            result.AppendFormat("username={0}", GetUrlEncodedString(UserName));
            result.Append("&");
            result.AppendFormat("device_name={0}", GetUrlEncodedString(DeviceName));
            result.Append("&");
            // OS is an integer and is written without encoding.
            result.AppendFormat("os={0}", OS);
            result.Append("&");
            result.AppendFormat("id={0}", GetUrlEncodedString(ID));
            //Append extra params
            AppendExtraParams(result);
            // Null strings become empty values, for example "ssoToken=&username=u&device_name=&os=...&id=".
            return result.ToString();
        }

        //Override isvalid
        public override bool IsValid()
        {
            //Check username
            if (string.IsNullOrWhiteSpace(UserName))
            {
                // The username is the only required field.
                return false;
            }
            return true;
        }
    }

    //Sso Trusted Device Response
    public class SsoTrustedDeviceResponse : LoginTrustedDeviceResponse
    {
    }
}
