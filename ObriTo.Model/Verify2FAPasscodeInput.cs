/*
 * Builds the query string that submits a 2FA passcode in the password login flow. It adds the 2FA
 * login type and the passcode to all the LoginInput fields.
 */
using Newtonsoft.Json;
using System.Text;

namespace ObriTo.Model
{
    //Verify Verify 2FA Passcode Input class
    public class Verify2FAPasscodeInput : LoginInput
    {
        //Default Constructor
        public Verify2FAPasscodeInput()
        {
            // Overwrites the LOGIN mode set by the LoginInput constructor, which runs first.
            Verify2fa = (int)Verify2FA.VERIFY;
        }

        //Property Verify 2FA login type
        [JsonProperty("2falogintype")]
        public string TwoFALoginType { get; set; }

        //Property Passcode
        [JsonProperty("passcode")]
        public string Passcode { get; set; }

        //Override Tostring
        public override string ToString()
        {
            // The string is rebuilt in full instead of through base.ToString, so the shared fields
            // must be kept in step with LoginInput by hand.
            var result = new StringBuilder();
            result.AppendFormat("username={0}", GetUrlEncodedString(UserName));
            result.Append("&");
            result.AppendFormat("password={0}", GetUrlEncodedString(Password));
            result.Append("&");
            result.AppendFormat("device_name={0}", GetUrlEncodedString(DeviceName));
            result.Append("&");
            result.AppendFormat("os={0}", OS);
            result.Append("&");
            result.AppendFormat("id={0}", GetUrlEncodedString(ID));
            result.Append("&");
            result.AppendFormat("verify_2fa={0}", Verify2fa);
            result.Append("&");
            result.AppendFormat("host_description={0}", GetUrlEncodedString(HostDescription));
            result.Append("&");
            result.AppendFormat("version={0}", GetUrlEncodedString(Version));
            result.Append("&");
            // The key "2falogintype" starts with a digit and matches the JsonProperty name on
            // TwoFALoginType.
            result.AppendFormat("2falogintype={0}", GetUrlEncodedString(TwoFALoginType));
            result.Append("&");
            // Passcode goes through UrlEncode like the other strings, so a passcode of "12 34" is
            // sent as "12+34".
            result.AppendFormat("passcode={0}", GetUrlEncodedString(Passcode));
            //Append extra params
            AppendExtraParams(result);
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
                // Passcode and TwoFALoginType are not checked, so only the username and password
                // decide validity.
                return false;
            }
            return true;
        }
    }
}
