/*
 * Reports on the local network adapters through a COM-visible class that exposes only the
 * INetworkManager interface. The two adapter queries use the same test: multicast support, at
 * least one IPv4 unicast packet received, and an operational status of Up. Each query enumerates
 * the adapters again on its own, so calls made one after another can describe different adapters
 * if the adapters change in between.
 */
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace NetworkHandler
{
    [Guid("e650ad04-2e5b-4a2c-9fe8-d4a96a709f63")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("NetworkHandler.JALVERANetworkManager")]
    public class JALVERANetworkManager : INetworkManager
    {
        public string GetJALVERANetworkType()
        {
            // Stays empty when no adapter passes the test.
            string networkInterfaceType = "";
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // The first adapter in enumeration order that passes all three checks wins, and
                // the loop stops there.
                if (networkInterface.SupportsMulticast && networkInterface.GetIPv4Statistics().UnicastPacketsReceived >= 1)
                {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        networkInterfaceType = networkInterface.Name;
                        break;
                    }
                }

            }
            return networkInterfaceType;
        }
        public long GetJALVERANetworkSpeed()
        {
            long networkInterfaceSpeed = 0;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                if (networkInterface.SupportsMulticast && networkInterface.GetIPv4Statistics().UnicastPacketsReceived >= 1)
                {

                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        // Speed comes from the adapter in bits per second; the result stays 0 if
                        // no adapter qualifies.
                        networkInterfaceSpeed = networkInterface.Speed;
                        break;
                    }
                }
            }
            return networkInterfaceSpeed;
        }
        public bool GetNetworkConnectivityStatus()
        {
            // Does not use the adapter filter above.
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
