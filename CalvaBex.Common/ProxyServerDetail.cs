/*
 * JSON shape of one proxy server entry: its URL and measured latency.
 */
using Newtonsoft.Json;

namespace CalvaBex.Common
{
    public class ProxyServerDetail
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("latency")]
        public long Latency { get; set; }
    }
}
