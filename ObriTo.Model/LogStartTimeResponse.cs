using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Holds Log Session ID returned for log start time
    public class LogStartTimeResponse
    {
        //Property Log Session ID
        [JsonProperty("log_sesion_id")]
        public string LogSesionID { get; set; }
    }
}
