using System.Collections.Generic;

namespace CalvaBex.Common
{
    /// <summary>
    /// The nearest servers, stored as a JSON array under "nearestServers" in proxySettings.json.
    /// </summary>
    public class ProxyServers : List<ProxyServerDetail>
    {
    }
}
