using Portals.Services.ProvidedServices;
using Portals.Stubs;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Portals.Tests
{
    /// <summary>
    /// One class, so the tests that point the shared LicenseService at a server run one at a time.
    /// </summary>
    public class LicenseServiceTests
    {
        [Fact]
        public async Task CheckLicenseAgainstTheStandInServerIsInvalid()
        {
            using var server = LicenseServerStandIn.Start(TestNetwork.FreePort());
            LicenseService.Instance.ServerURL = server.Url;

            Assert.Equal(LicenseCheckResponse.LICENSE_INVALID, await LicenseService.Instance.CheckLicense("ABC-123", false));
        }

        [Fact]
        public async Task CheckLicenseWithNoServerListeningGivesNoResponse()
        {
            // FreePort has already released the port, so the connection is refused and the check
            // must report NO_RESPONSE.
            LicenseService.Instance.ServerURL = $"http://127.0.0.1:{TestNetwork.FreePort()}/";

            Assert.Equal(LicenseCheckResponse.NO_RESPONSE, await LicenseService.Instance.CheckLicense("ABC-123", false));
        }

        [Fact]
        public async Task TheAnswersSuccessFieldDecidesAndTheKeyIsSentAsAForm()
        {
            string url = $"http://127.0.0.1:{TestNetwork.FreePort()}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            LicenseService.Instance.ServerURL = url;

            async Task<(LicenseCheckResponse, string)> CheckAnsweredWith(string answer)
            {
                // The check is started but not awaited yet; awaiting it before GetContextAsync
                // would wait for an answer that only the lines below write.
                var check = LicenseService.Instance.CheckLicense("ABC-123", false);
                var context = await listener.GetContextAsync();
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                return (await check, form);
            }

            // An answer without a success field counts as no response. The captured body shows the
            // key and the false second argument sent as form fields.
            var (withoutSuccess, form) = await CheckAnsweredWith("{\"error\":\"busy\"}");
            Assert.Equal(LicenseCheckResponse.NO_RESPONSE, withoutSuccess);
            Assert.Contains("license_key=ABC-123", form);
            Assert.Contains("increment_uses_count=false", form);

            var (accepted, _) = await CheckAnsweredWith("{\"success\":true}");
            Assert.Equal(LicenseCheckResponse.LICENSE_VALID, accepted);
        }
    }
}
