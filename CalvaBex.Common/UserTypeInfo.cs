/*
 * Maps a JSON account record's topic, first name and plan description onto properties.
 */
using Newtonsoft.Json;

namespace CalvaBex.Common
{
    public class UserTypeInfo
    {
        [JsonProperty("topic")]
        public string Topic { get; set; }
        [JsonProperty("first_name")]
        public string FirstName { get; set; }
        [JsonProperty("plan_desc")]
        public string PlanDesc { get; set; }
    }
}
