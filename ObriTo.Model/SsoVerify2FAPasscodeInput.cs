/*
 * Holds the fields for an SSO request that submits a second-factor passcode, adding app password,
 * passcode, 2FA login type, host description and version to the SSO login input. The same fields
 * carry JSON names for serialization, and ToString writes them as an ampersand-joined key=value
 * form string. IsValid checks only the username and app password.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace ObriTo.Model
{
    public class SsoVerify2FAPasscodeInput : SsoLoginInput
    {
        public SsoVerify2FAPasscodeInput()
            : base()
        {
            // Each new instance starts in verify mode, so callers need not set verify_2fa; it is
            // sent as its integer value.
            this.Verify2fa = (int)Verify2FA.VERIFY;
        }

        [JsonProperty("app_password")]
        public string AppPassword { get; set; }

        [JsonProperty("verify_2fa")]
        public Int32 Verify2fa { get; set; }

        [JsonProperty("2falogintype")]
        public string TwoFALoginType { get; set; }

        [JsonProperty("passcode")]
        public string Passcode { get; set; }

        [JsonProperty("host_description")]
        public string HostDescription { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("username={0}", GetUrlEncodedString(this.UserName));
            sb.Append("&");
            sb.AppendFormat("app_password={0}", GetUrlEncodedString(this.AppPassword));
            sb.Append("&");
            sb.AppendFormat("device_name={0}", GetUrlEncodedString(this.DeviceName));
            sb.Append("&");
            // OS is written without URL encoding, unlike the string fields around it.
            sb.AppendFormat("os={0}", this.OS);
            sb.Append("&");
            sb.AppendFormat("id={0}", this.GetUrlEncodedString(this.ID));
            sb.Append("&");
            sb.AppendFormat("verify_2fa={0}", this.Verify2fa);
            sb.Append("&");
            sb.AppendFormat("host_description={0}", this.GetUrlEncodedString(this.HostDescription));
            sb.Append("&");
            sb.AppendFormat("version={0}", this.GetUrlEncodedString(this.Version));
            sb.Append("&");
            sb.AppendFormat("2falogintype={0}", this.GetUrlEncodedString(this.TwoFALoginType));
            sb.Append("&");
            sb.AppendFormat("passcode={0}", this.GetUrlEncodedString(this.Passcode));
            // Any extra parameters added by AppendExtraParams come after passcode.
            this.AppendExtraParams(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Only username and app password must be non-blank; passcode, login type and the other
        /// fields are not checked here.
        /// </summary>
        public override bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(this.UserName))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.AppPassword))
            {
                return false;
            }

            return true;
        }
    }
}
