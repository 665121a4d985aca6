/*
 * Carries the fields of a password login request and turns them into a URL-encoded query string
 * through ToString, while IsValid checks that a username and password are present. The constructor
 * sets the OS and 2FA mode defaults. Verify2FAPasscodeInput and Resend2FAPasscodeInput in this
 * namespace change the 2FA mode after this constructor has run.
 */
using Newtonsoft.Json;
using System.Text;

namespace ObriTo.Model
{
    //Model for Login Input params
    public class LoginInput : BaseInput
    {
        //Default Constructor
        public LoginInput()
        {
            OS = (int)OSType.WIN;
            // Subclasses rely on this line running first, then overwrite Verify2fa with their own
            // mode.
            Verify2fa = (int)Verify2FA.LOGIN;
        }

        //Property UserName
        [JsonProperty("username")]
        public string UserName { get; set; }

        //Property Password
        [JsonProperty("password")]
        public string Password { get; set; }

        //Property Device Name
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        //Property OS
        [JsonProperty("os")]
        public int OS { get; set; }

        //Property ID
        [JsonProperty("id")]
        public string ID { get; set; }

        //Property Verify 2fa
        [JsonProperty("verify_2fa")]
        public int Verify2fa { get; set; }

        //Property HostName
        [JsonProperty("host_description")]
        public string HostDescription { get; set; }

        //Property Version
        [JsonProperty("version")]
        public string Version { get; set; }

        //Override Tostring
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendFormat("username={0}", GetUrlEncodedString(UserName));
            result.Append("&");
            result.AppendFormat("password={0}", GetUrlEncodedString(Password));
            result.Append("&");
            result.AppendFormat("device_name={0}", GetUrlEncodedString(DeviceName));
            result.Append("&");
            // OS and Verify2fa are ints, so they are written as plain numbers without URL
            // encoding.
            result.AppendFormat("os={0}", OS);
            result.Append("&");
            result.AppendFormat("id={0}", GetUrlEncodedString(ID));
            result.Append("&");
            result.AppendFormat("verify_2fa={0}", Verify2fa);
            result.Append("&");
            result.AppendFormat("host_description={0}", GetUrlEncodedString(HostDescription));
            result.Append("&");
            // Null or empty strings become empty values through GetUrlEncodedString, so a null
            // Version gives "version=".
            result.AppendFormat("version={0}", GetUrlEncodedString(Version));
            //Append extra params
            AppendExtraParams(result);
            // The builder is never empty here, so AppendExtraParams adds
            // "&p_version=...&p_os_version=...". A UserName of "a b" gives a string that starts
            // "username=a+b&password=...".
            return result.ToString();
        }

        //Override isvalid
        public override bool IsValid()
        {
            //Check username
            if (string.IsNullOrWhiteSpace(UserName))
            {
                return false;
            }
            //Check password
            if (string.IsNullOrWhiteSpace(Password))
            {
                return false;
            }
            return true;
        }
    }
}
