using Newtonsoft.Json;
using System.Text;

namespace ObriTo.Model
{
    //Data input for log start time
    public class LogStartTimeInput : BaseInput
    {
        //Default Constructor
        public LogStartTimeInput()
        {
            //Initialize view type to 1
            ViewerType = (int)ViewType.SEND_INVITE;
        } //End of Default Constructor

        //Property UserName
        [JsonProperty("username")]
        public string UserName { get; set; }

        //Property Host Name
        [JsonProperty("host_name")]
        public string HostName { get; set; }

        //Property Host IP
        [JsonProperty("host_ip")]
        public string HostIP { get; set; }

        //Property Viewer IP
        [JsonProperty("viewer_ip")]
        public string ViewerIP { get; set; }

        //Property Machine ID
        [JsonProperty("machine_id")]
        public string MachineID { get; set; }

        //Property Viewer Type
        [JsonProperty("viewer_type")]
        public int ViewerType { get; set; }

        //Property Proxy Server
        [JsonProperty("proxy_server")]
        public string ProxyServer { get; set; }

        //Property Latency
        [JsonProperty("latency")]
        public string Latency { get; set; }

        //Property LastSessionTime
        [JsonProperty("last_session_time")]
        public string LastSessionTime { get; set; }

        //Property Connection Type
        [JsonProperty("connection_type")]
        public string ConnectionType { get; set; }

        //Property Is Performance Session
        [JsonProperty("is_performance_session")]
        public int IsPerformanceSession { get; set; }

        //Property Start Time
        [JsonProperty("start_time")]
        public string StartTime { get; set; }

        //Override ToSring Method
        public override string ToString()
        {
            //Variable to hold url encoded parameters
            var result = new StringBuilder();
            //Append Connection Type
            result.AppendFormat("connection_type={0}", GetUrlEncodedString(ConnectionType));
            // Each field is written in a fixed order, and null strings are sent as empty values.
            result.Append("&");
            //Append Is Performance
            result.AppendFormat("is_performance_session={0}", IsPerformanceSession);
            // The integer is written without URL encoding; its default is 0.
            result.Append("&");
            //Append User Name
            result.AppendFormat("username={0}", GetUrlEncodedString(UserName));
            result.Append("&");
            //Append Host Name
            result.AppendFormat("host_name={0}", GetUrlEncodedString(HostName));
            result.Append("&");
            //Append Host IP
            result.AppendFormat("host_ip={0}", GetUrlEncodedString(HostIP));
            result.Append("&");
            //Append Viewer IP
            result.AppendFormat("viewer_ip={0}", GetUrlEncodedString(ViewerIP));
            result.Append("&");
            //Append Machine ID
            result.AppendFormat("machine_id={0}", GetUrlEncodedString(MachineID));
            result.Append("&");
            //Append Viewer Type
            result.AppendFormat("viewer_type={0}", ViewerType);
            // ViewerType is written as a plain integer. It defaults to the SEND_INVITE value cast
            // to int.
            result.Append("&");
            //Append Proxy Server
            result.AppendFormat("proxy_server={0}", GetUrlEncodedString(ProxyServer));
            result.Append("&");
            //Append Latency
            result.AppendFormat("latency={0}", GetUrlEncodedString(Latency));
            result.Append("&");
            //Append Start Time
            result.AppendFormat("start_time={0}", GetUrlEncodedString(StartTime));
            // Viewer IP, proxy server, latency, start time and last session time are sent even
            // when empty, and IsValid does not check them.
            result.Append("&");
            //Append last session time
            result.AppendFormat("last_session_time={0}", GetUrlEncodedString(LastSessionTime));
            //Append extra params
            AppendExtraParams(result);
            // The output holds eleven class parameters followed by p_version and p_os_version.
            return result.ToString();
        } //End of ToString Method

        //Override Is Valid Method
        public override bool IsValid()
        {
            //Check whether username string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.UserName))
            {
                // Username, host name, machine ID and host IP must all be non-blank.
                return false;
            }
            //Check whether host name string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.HostName))
            {
                // If this check is removed, the second host name check further down still rejects
                // a blank name.
                return false;
            }
            //Check whether machine ID string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.MachineID))
            {
                return false;
            }
            //Check whether host IP string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.HostIP))
            {
                return false;
            }
            //Check whether Hostname string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.HostName))
            {
                return false;
            }
            //else return true
            return true;
        } //End of Is Valid Method
    } //End of Log Start Time Input Class
}
