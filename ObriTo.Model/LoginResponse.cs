using Newtonsoft.Json;

namespace ObriTo.Model
{
    //Display 2FA Response
    public class Login2FAResponse
    {
        //Property MaskEmail
        [JsonProperty("maskEmail")]
        public string MaskEmail { get; set; }

        //Property MaskPhone
        [JsonProperty("maskPhoneNum")]
        public string MaskPhone { get; set; }

        //Property Desc
        [JsonProperty("desc")]
        public string Desc { get; set; }
    }

    /// <summary>
    /// This holds the account details returned when sign-in succeeds directly. GetResponseType
    /// returns LOGIN_DIRECT when "desc" is "success".
    /// </summary>
    public class LoginDirectResponse
    {
        //Property PlanType
        [JsonProperty("plan_type")]
        public string PlanType { get; set; }

        //Property EcomFlag
        [JsonProperty("ecomFlag")]
        public string EcomFlag { get; set; }

        //Property LastName
        [JsonProperty("last_name")]
        public string LastName { get; set; }

        //Property CreationDate
        [JsonProperty("creation_date")]
        public string CreationDate { get; set; }

        //Property AccountStatus
        [JsonProperty("account_status")]
        public string AccountStatus { get; set; }

        //Property Error
        [JsonProperty("error")]
        public int Error { get; set; }

        //Property PlanDesc
        [JsonProperty("plan_desc")]
        public string PlanDesc { get; set; }

        //Property AccessToken
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        //Property HostsAllowed
        [JsonProperty("hosts_allowed")]
        public int HostsAllowed { get; set; }

        //Property UserType
        [JsonProperty("userType")]
        public string UserType { get; set; }

        //Property Trust Token
        [JsonProperty("trust_token")]
        public string TrustToken { get; set; }

        //Property PaidSubscription
        [JsonProperty("paid_subscription")]
        public string PaidSubscription { get; set; }

        //Property FirstName
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        //Property CompPref
        [JsonProperty("comp_pref")]
        public string CompPref { get; set; }

        //Property Proxy Topic
        [JsonProperty("proxy_topic")]
        public string ProxyTopic { get; set; }

        //Property Broker Server
        [JsonProperty("broker_server")]
        public string BrokerServer { get; set; }

        //Property Desc
        [JsonProperty("desc")]
        public string Desc { get; set; }

        //Property UserName
        [JsonProperty("username")]
        public string UserName { get; set; }
    }

    //Trusted Device Response
    public class LoginTrustedDeviceResponse
    {
        //Property Desc
        [JsonProperty("desc")]
        public string Desc { get; set; }
    }
}
