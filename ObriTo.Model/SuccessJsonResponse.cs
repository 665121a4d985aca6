using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObriTo.Model
{
    //Holds Success Json Object with message as Json Object
    public class SuccessJsonResponse : BaseResponse
    {
        //Property to hold Message Json Object
        [JsonProperty("message")]
        public JObject Message { get; set; }
    }
}
