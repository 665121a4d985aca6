using System.Text;
using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Data Input for Host Details
    public class HostDetails : BaseInput
    {
        //Default Contructor
        public HostDetails()
        {
            //Initialization of Properties to Empty String
            BrokerServer = string.Empty;
            // Every property starts as an empty string, not null. The whitespace checks in
            // ToString and IsValid then treat unset fields as missing.
            Username = string.Empty;
            MachineId = string.Empty;
            Token = string.Empty;
            ViewerIp = string.Empty;
            ViewerLastSessionTime = string.Empty;
            RemoteDataStatus = string.Empty;
        } //End of Default Constructor

        //Property Broker Server
        public string BrokerServer { get; set; }

        //Property Username
        [JsonProperty("username")]
        public string Username { get; set; }

        //Property Machine ID
        [JsonProperty("machine_id ")]
        public string MachineId { get; set; }

        //Property Token
        [JsonProperty("token")]
        public string Token { get; set; }

        //Property Viewer IP
        [JsonProperty("viewer_ip")]
        public string ViewerIp { get; set; }

        //Property Viewer last session time
        [JsonProperty("viewer_last_session_time")]
        public string ViewerLastSessionTime { get; set; }

        //Property Remote Data Status
        [JsonProperty("remotedata_status")]
        public string RemoteDataStatus { get; set; }

        //Override ToSring Method
        public override string ToString()
        {
            //Variable to hold url encoded parameters
            var result = new StringBuilder();
            //Append Username
            result.AppendFormat("username={0}", GetUrlEncodedString(Username));
            // The first three parameters are always sent, even when empty, so each one gets a
            // separator.
            result.Append("&");
            //Append Machine ID
            result.AppendFormat("machine_id={0}", GetUrlEncodedString(MachineId));
            result.Append("&");
            //Append Token
            result.AppendFormat("token={0}", GetUrlEncodedString(Token));

            //Check whether viewr IP string is empty or not and append
            if (!string.IsNullOrWhiteSpace(ViewerIp))
            {
                // The optional fields are left out entirely when they are blank or whitespace, so
                // each adds its own leading separator.
                result.Append("&");
                result.AppendFormat("viewer_ip={0}", GetUrlEncodedString(ViewerIp));
            }

            //Check whether viewer last session time string is empty or not and appen
            if (!string.IsNullOrWhiteSpace(ViewerLastSessionTime))
            {
                result.Append("&");
                result.AppendFormat("viewer_last_session_time={0}", GetUrlEncodedString(ViewerLastSessionTime));
            }

            //Check whether remote data status string is empty or not and append
            if (!string.IsNullOrWhiteSpace(RemoteDataStatus))
            {
                result.Append("&");
                result.AppendFormat("remotedata_status={0}", GetUrlEncodedString(RemoteDataStatus));
            }
            //Append extra params
            AppendExtraParams(result);
            // BrokerServer is checked in IsValid but never written here, so it is not part of the
            // form string.
            return result.ToString();
        } //End of ToString Method

        //Override Is Valid Method
        public override bool IsValid()
        {
            //Check whether Broker Server, Username, Machine ID, Token string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.BrokerServer) ||
                string.IsNullOrWhiteSpace(this.Username) ||
                string.IsNullOrWhiteSpace(this.MachineId) ||
                string.IsNullOrWhiteSpace(this.Token))
            {
                // Any one of the four required fields being blank or whitespace makes the request
                // invalid. The optional viewer fields are not checked.
                return false;
            }
            //else return true
            return true;
        } //End of Is Valid Method
    } //End of Host Details Class
}
