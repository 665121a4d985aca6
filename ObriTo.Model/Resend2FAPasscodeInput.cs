/*
 * Builds the query string that asks the server to resend a 2FA passcode. It reuses every
 * LoginInput field and adds resendType.
 */
using Newtonsoft.Json;
using System.Text;

namespace ObriTo.Model
{
    //Login Resend 2FA Passcode Input class
    public class Resend2FAPasscodeInput : LoginInput
    {
        //Default Constructor
        public Resend2FAPasscodeInput()
        {
            // The LoginInput constructor runs first and sets the LOGIN mode, so this line replaces
            // it with RESEND. OS keeps the base default.
            Verify2fa = (int)Verify2FA.RESEND;
        }

        //Property Resend Type
        [JsonProperty("resendType")]
        public string ResendType { get; set; }

        //Override Tostring
        public override string ToString()
        {
            // The whole string is rebuilt here instead of calling base.ToString. A field added to
            // LoginInput must also be added here before it is sent.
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
            // resendType is the last field before the extra params. A null value is sent as an
            // empty "resendType=" entry.
            result.AppendFormat("resendType={0}", GetUrlEncodedString(ResendType));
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
                // This is the same rule as LoginInput. ResendType is not checked, so an input with
                // only a username and password passes.
                return false;
            }
            return true;
        }
    }
}
