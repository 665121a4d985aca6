using NetworkHandler;
using System.Linq;
using System.Net.NetworkInformation;
using Xunit;

namespace Tests
{
    public class NetworkHandlerTests
    {
        private readonly INetworkManager manager = new JALVERANetworkManager();

        /// <summary>
        /// This is the same rule the manager is expected to use: the first interface that supports
        /// multicast, has received at least one IPv4 unicast packet and is up.
        /// </summary>
        private static NetworkInterface FirstQualifying()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.SupportsMulticast && n.GetIPv4Statistics().UnicastPacketsReceived >= 1 && n.OperationalStatus == OperationalStatus.Up);
        }

        [Fact]
        public void NetworkTypeIsTheFirstInterfaceThatIsUpMulticastAndHasReceived()
        {
            NetworkInterface expected = FirstQualifying();
            // When no interface qualifies, the type is empty and the speed 0.
            Assert.Equal(expected == null ? "" : expected.Name, manager.GetJALVERANetworkType());
        }

        [Fact]
        public void NetworkSpeedIsThatInterfacesSpeed()
        {
            NetworkInterface expected = FirstQualifying();
            Assert.Equal(expected == null ? 0 : expected.Speed, manager.GetJALVERANetworkSpeed());
        }

        [Fact]
        public void ConnectivityFollowsNetworkAvailability()
        {
            // Connectivity only mirrors whether any network is available.
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), manager.GetNetworkConnectivityStatus());
        }
    }
}
