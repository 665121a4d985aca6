using Newtonsoft.Json;
using System.Linq;
using System.Text;

namespace ObriTo.Model
{
    //Datainput for group details
    public class GetGroupInput : BaseInput
    {
        //Default Constructor
        public GetGroupInput()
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
            // This builds the same form layout as GetUserInput: token, then proxy_topic, then the
            // version fields.
            result.Append("&");
            //Append Proxy Topic
            result.AppendFormat("proxy_topic={0}", GetUrlEncodedString(ProxyTopic));
            //Append extra params
            AppendExtraParams(result);
            // Null properties are sent as empty values rather than left out.
            return result.ToString();
        } //End of ToString Method

        //Override Is Valid Method
        public override bool IsValid()
        {
            //Check whether token string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.Token))
            {
                // An unset Token is null, because the constructor sets nothing, and the request is
                // rejected.
                return false;
            }
            //Check whether proxy topic string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.ProxyTopic))
            {
                // The proxy topic is required as well, so both fields must be non-blank for the
                // request to be valid.
                return false;
            }
            //else return true
            return true;
        } //End of Is Valid Method
    } //End of Get Group Input Class
}
