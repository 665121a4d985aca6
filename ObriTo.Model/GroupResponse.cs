using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Holds Group (Team) Details
    public class GroupResponse
    {
        //Property TeamId
        [JsonProperty("team_id")]
        public string TeamId { get; set; }
        //Property TeamName
        [JsonProperty("team_name")]
        public string TeamName { get; set; }
        //Property CreateDate
        [JsonProperty("create_date")]
        public long CreateDate { get; set; }
        //Property ModifiedDate
        [JsonProperty("modified_date")]
        public long ModifiedDate { get; set; }
        //Property TeamUser
        [JsonProperty("team_user")]
        public int TeamUser { get; set; }
        //Property TeamComputer
        [JsonProperty("team_computer")]
        public int TeamComputer { get; set; }
    }
}
