/*
 * Reads the message string of a successful response, either by deserializing it into a model or by
 * classifying it with a text search. A caller can use GetResponseType to choose the model type,
 * then GetResponse<T> or GetResponseList<T> to parse Message into that type. Both parse methods
 * return an empty object or list instead of throwing.
 */
using Newtonsoft.Json;
using CalvaBex.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObriTo.Model
{
    //Holds Success Json Object with message as json string
    public class SuccessResponse : BaseResponse
    {
        //Property to hold Message
        [JsonProperty("message")]
        public string Message { get; set; }

        public override T GetResponse<T>()
        {
            if (!string.IsNullOrEmpty(Message))
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(Message);
                }
                catch (Exception ex)
                {
                    // A parse failure is logged and swallowed, so the caller gets a
                    // default-constructed T instead of an exception.
                    LogWriter.Error("Exception in Deserialize Json Object: " + ex.Message);
                }
            }
            return Activator.CreateInstance<T>();
        }

        public override IList<T> GetResponseList<T>()
        {
            if (!string.IsNullOrEmpty(Message))
            {
                try
                {
                    // Message must hold a JSON array here. A single object fails to parse, and the
                    // method returns an empty list.
                    return JsonConvert.DeserializeObject<List<T>>(Message);
                }
                catch (Exception ex)
                {
                    LogWriter.Error("Exception in Deserialize Json Object: " + ex.Message);
                }
            }
            return new List<T>();
        }

        private string ReplaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            // Replaces only the first match. For example, ReplaceFirst("a-b-c", "-", "+") finds
            // pos 1 and returns "a+b-c". When there is no match, text comes back unchanged.
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public ResponseType GetResponseType()
        {
            if (string.IsNullOrEmpty(Message))
            {
                return ResponseType.EMPTY_DATA;
            }
            // Each check lowercases both sides, so matching ignores case but not spacing. A
            // message containing "desc": "success", with a space after the colon, would not match
            // these exact patterns.
            if (Message.ToLower().Contains("\"desc\":\"2FA EMAIL Enabled\"".ToLower()))
            {
                return ResponseType.LOGIN_2FA_EMAIL;
            }
            if (Message.ToLower().Contains("\"desc\":\"2FA SMS Enabled\"".ToLower()))
            {
                return ResponseType.LOGIN_2FA_MOBILE;
            }
            if (Message.ToLower().Contains("\"desc\":\"2FA Google Authenticator\"".ToLower()))
            {
                return ResponseType.LOGIN_2FA_GOOGLE;
            }
            if (Message.ToLower().Contains("\"desc\":\"DISPLAY_TRUSTED_DEVICE_INFO\"".ToLower()))
            {
                return ResponseType.LOGIN_DISPLAY_TRUSTED_DEVICE;
            }
            if (Message.ToLower().Contains("\"desc\":\"success\"".ToLower()))
            {
                return ResponseType.LOGIN_DIRECT;
            }
            // The order of checks matters. The exact "desc" form of this text is caught above as
            // the login case, so only other forms, such as a different key or added spaces, reach
            // this SSO branch.
            if (Message.ToLower().Contains("display_trusted_device_info".ToLower()))
            {
                return ResponseType.SSO_DISPLAY_TRUSTED_DEVICE;
            }
            if (Message.ToLower().Contains("2fa pref enabled".ToLower()))
            {
                return ResponseType.SSO_2FA_ENABLED;
            }
            // The message must contain both the email and ssoToken keys. A message with only one
            // of them falls through to CANNOT_PARSE_DATA.
            if (Message.ToLower().Contains("\"email\":".ToLower()) && Message.ToLower().Contains("\"ssoToken\":".ToLower()))
            {
                return ResponseType.SSO_DIRECT;
            }
            return ResponseType.CANNOT_PARSE_DATA;
        }
    }
}
