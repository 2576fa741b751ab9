using System.Net;
using System.Net.Sockets;

namespace Portals.Tests
{
    internal static class TestNetwork
    {
        /// <summary>
        /// A loopback port that nothing listens on right now.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
