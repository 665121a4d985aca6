/*
 * Serializable description of a proxy server. Instances compare by ResponseTime, so sorting a list
 * orders it from the fastest to the slowest response.
 */
using System;
using System.Text;

namespace CalvaBex.Common
{
    [Serializable]
    public class ProxyServerModel : IComparable<ProxyServerModel>
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string IP { get; set; }
        public long ResponseTime { get; set; }
        public bool UseSSL { get; set; }

        public ProxyServerModel()
        {
            ResponseTime = 0;
        }

        /// <summary>
        /// The order is ascending by ResponseTime, and equal times compare as 0. A null argument
        /// throws.
        /// </summary>
        public int CompareTo(ProxyServerModel obj)
        {
            return this.ResponseTime.CompareTo(obj.ResponseTime);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Name: " + Name);
            sb.Append(", Domain: " + Domain);
            sb.Append(", IP: " + IP);
            sb.Append(", ResponseTime: " + ResponseTime.ToString());
            sb.Append(", UseSSL: " + UseSSL.ToString());
            return sb.ToString();
        }
    }
}
