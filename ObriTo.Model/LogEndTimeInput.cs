using System.Text;
using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Data input for log end time
    public class LogEndTimeInput : BaseInput
    {
        /// <summary>
        /// No defaults are set, so every property starts as null until it is assigned.
        /// </summary>
        public LogEndTimeInput()
        {
        } //End of Default Constructor

        //Property Log Session ID
        [JsonProperty("log_sesion_id ")]
        public string LogSesionID { get; set; }

        //Property End Time
        [JsonProperty("end_time")]
        public string EndTime { get; set; }

        //Property File Transfer Size
        [JsonProperty("filetransferSize ")]
        public string FileTransferSize { get; set; }

        //Property Latency
        [JsonProperty("latency")]
        public string Latency { get; set; }


        //Override ToSring Method
        public override string ToString()
        {
            //Variable to hold url encoded parameters
            var result = new StringBuilder();
            //Append Log Session ID
            result.AppendFormat("log_sesion_id={0}", GetUrlEncodedString(LogSesionID));
            // All four parameters are always sent, and a null value becomes an empty value. For
            // example, LogSesionID "7" with the rest unset gives
            // "log_sesion_id=7&end_time=&filetransferSize=&latency=" before the version fields.
            result.Append("&");
            //Append End Time
            result.AppendFormat("end_time={0}", GetUrlEncodedString(EndTime));
            result.Append("&");
            //Append File Transfer Size
            result.AppendFormat("filetransferSize={0}", GetUrlEncodedString(FileTransferSize));
            result.Append("&");
            //Append Latency
            result.AppendFormat("latency={0}", GetUrlEncodedString(Latency));
            //Append extra params
            AppendExtraParams(result);
            return result.ToString();
        } //End of ToString Method

        //Override Is Valid Method
        public override bool IsValid()
        {
            //Check whether log session id string is empty or whitespace string then return false
            if (string.IsNullOrWhiteSpace(this.LogSesionID))
            {
                // Only the session ID is required. End time, transfer size and latency may be
                // empty.
                return false;
            }
            //else return true
            return true;
        } //End of Is Valid Method
    } //End of Log End Time Input Class
}
