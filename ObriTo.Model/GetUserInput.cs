using System.Text;
using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Datainput for user details
    public class GetUserInput : BaseInput
    {
        //Default Constructor
        public GetUserInput()
        {
        } //End of Default Constructor

        //Property Token
        [JsonProperty("token")]
        public string Token { get; set; }

        //Property Proxy Topic
        [JsonProperty("proxy_topic")]
        public string ProxyTopic { get; set; }

        //Override ToSring Method
        public override string ToString()
        {
            //Variable to hold url encoded parameters
            var result = new StringBuilder();
            //Append Token
            result.AppendFormat("token={0}", GetUrlEncodedString(Token));
            // Token and proxy topic are always written, even when null; GetUrlEncodedString turns
            // null into an empty value.
            result.Append("&");
            //Append Proxy Topic
            result.AppendFormat("proxy_topic={0}", GetUrlEncodedString(ProxyTopic));
            //Append extra params
            AppendExtraParams(result);
            // The result looks like "token=a&proxy_topic=b&p_version=...&p_os_version=...".
            return result.ToString();
        } //End of ToString Method

        //Override Is Valid Method
        public override bool IsValid()
        {
            //Check whether token string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.Token))
            {
                // There is no constructor default here, so an unset Token is null and fails this
                // check.
                return false;
            }
            //Check whether proxy topic string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.ProxyTopic))
            {
                // Both fields are required, in the same way as GetGroupInput.
                return false;
            }
            //else return true
            return true;
        } //End of Is Valid Method
    } //End of Get User Input Class
}
