using NetworkHandler;
using System;

namespace NetworkHandlerExample
{
    /// <summary>
    /// Asks the network manager, as a COM client would through INetworkManager, for each value
    /// named on the command line: type, speed or status (all three when none is named).
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            INetworkManager manager = new JALVERANetworkManager();
            string[] queries = args.Length > 0 ? args : new[] { "type", "speed", "status" };
            foreach (string query in queries)
            {
                switch (query)
                {
                    case "type":
                        Console.WriteLine("Network type: \"" + manager.GetJALVERANetworkType() + "\"");
                        break;
                    case "speed":
                        Console.WriteLine("Network speed: " + manager.GetJALVERANetworkSpeed() + " bit/s");
                        break;
                    case "status":
                        Console.WriteLine("Connected: " + manager.GetNetworkConnectivityStatus());
                        break;
                    default:
                        Console.WriteLine("Unknown query \"" + query + "\": use type, speed or status");
                        return 1;
                }
            }
            return 0;
        }
    }
}
