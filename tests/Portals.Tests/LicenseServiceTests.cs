using Portals.Services.ProvidedServices;
using Portals.Stubs;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Portals.Tests
{
    public class LicenseServiceTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task CheckLicenseAgainstTheStandInServerIsInvalid()
        {
            using var server = LicenseServerStandIn.Start(FreePort());
            LicenseService.Instance.ServerURL = server.Url;

            Assert.Equal(LicenseCheckResponse.LICENSE_INVALID, await LicenseService.Instance.CheckLicense("ABC-123", false));
        }

        [Fact]
        public async Task CheckLicenseWithNoServerListeningGivesNoResponse()
        {
            LicenseService.Instance.ServerURL = $"http://127.0.0.1:{FreePort()}/";

            Assert.Equal(LicenseCheckResponse.NO_RESPONSE, await LicenseService.Instance.CheckLicense("ABC-123", false));
        }
    }
}
