/*
 * Builds the query string that resends a 2FA passcode in the SSO flow. It uses the app password
 * and the other fields inherited from SsoVerify2FAPasscodeInput instead of a plain password.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace ObriTo.Model
{
    //Sso Resend 2FA Passcode Input class
    public class SsoResend2FAPasscodeInput : SsoVerify2FAPasscodeInput
    {
        //Default Constructor
        public SsoResend2FAPasscodeInput()
        {
            // The base constructors run first, so this line overwrites whatever Verify2fa mode
            // they set with RESEND.
            Verify2fa = (int)Verify2FA.RESEND;
        }

        //Property Resend Type
        [JsonProperty("resendType")]
        public string ResendType { get; set; }

        //Override Tostring
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendFormat("username={0}", GetUrlEncodedString(UserName));
            result.Append("&");
            // The key sent is app_password, taken from AppPassword, not password as in the
            // LoginInput classes.
            result.AppendFormat("app_password={0}", GetUrlEncodedString(AppPassword));
            result.Append("&");
            result.AppendFormat("device_name={0}", GetUrlEncodedString(DeviceName));
            result.Append("&");
            result.AppendFormat("os={0}", OS);
            result.Append("&");
            result.AppendFormat("id={0}", GetUrlEncodedString(ID));
            result.Append("&");
            result.AppendFormat("verify_2fa={0}", Verify2fa);
            result.Append("&");
            // Here resendType comes before host_description and version, which is a different
            // order from Resend2FAPasscodeInput. Each field is still a plain key=value pair.
            result.AppendFormat("resendType={0}", GetUrlEncodedString(ResendType));
            result.Append("&");
            result.AppendFormat("host_description={0}", GetUrlEncodedString(HostDescription));
            result.Append("&");
            result.AppendFormat("version={0}", GetUrlEncodedString(Version));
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
            if (string.IsNullOrWhiteSpace(AppPassword))
            {
                // The input is valid when UserName and AppPassword are both non-blank. ResendType
                // may be blank.
                return false;
            }
            return true;
        }
    }
}
