/*
 * Declares a dual COM interface with fixed dispatch IDs, so script and late-bound clients can
 * query the active network adapter and general connectivity.
 */
using System.Runtime.InteropServices;

namespace NetworkHandler
{

    [Guid("f70ccede-6b76-4dba-84c4-7ea26a1982f7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkManager
    {
        [DispIdAttribute(1)]
        string GetJALVERANetworkType();
        [DispIdAttribute(2)]
        long GetJALVERANetworkSpeed();
        [DispIdAttribute(3)]
        bool GetNetworkConnectivityStatus();
    }
}
