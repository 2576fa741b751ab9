using Portals.Static;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Portals.Services.ProvidedServices
{
    public enum LicenseCheckResponse
    {
        LICENSE_VALID,
        LICENSE_INVALID,
        /// <summary>
        /// The server could not be reached or its answer could not be read.
        /// </summary>
        NO_RESPONSE
    }

    /// <summary>
    /// Checks licence keys with the licence server. Uses no WPF types.
    /// </summary>
    public sealed class LicenseService
    {
        private static readonly Lazy<LicenseService> lazy = new Lazy<LicenseService>(() => new LicenseService());

        public static LicenseService Instance { get { return lazy.Value; } }

        private const string DefaultServerURL = "https://app-site.example/api/licenses/verify";

        /// <summary>
        /// Where keys are checked: the environment variable PORTALS_LICENSE_SERVER_URL when set,
        /// otherwise the program's own licence endpoint.
        /// </summary>
        public string ServerURL { get; set; }

        private static readonly HttpClient client = new HttpClient();

        private LicenseService()
        {
            string fromEnvironment = Environment.GetEnvironmentVariable("PORTALS_LICENSE_SERVER_URL");
            ServerURL = string.IsNullOrWhiteSpace(fromEnvironment) ? DefaultServerURL : fromEnvironment;
        }

        /// <summary>
        /// POSTs the key as a form and reads the JSON field "success" of the answer, whatever its
        /// HTTP status. A failed request or an answer without a boolean "success" gives
        /// NO_RESPONSE, never LICENSE_VALID.
        /// </summary>
        /// <param name="incrementUsesCount">Whether the server should count this check as one more use of the key.</param>
        public async Task<LicenseCheckResponse> CheckLicense(string key, bool incrementUsesCount)
        {
            try
            {
                using var content = new FormUrlEncodedContent(new Dictionary<string, string>()
                {
                    { "license_key", key },
                    { "increment_uses_count", incrementUsesCount ? "true" : "false" }
                });
                using var response = await client.PostAsync(ServerURL, content).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                Log.Debug($"License server answered {(int)response.StatusCode}");

                using var document = JsonDocument.Parse(body);
                if (document.RootElement.ValueKind == JsonValueKind.Object
                    && document.RootElement.TryGetProperty("success", out var success)
                    && (success.ValueKind == JsonValueKind.True || success.ValueKind == JsonValueKind.False))
                {
                    return success.GetBoolean() ? LicenseCheckResponse.LICENSE_VALID : LicenseCheckResponse.LICENSE_INVALID;
                }
                Log.Error("License server answer has no boolean \"success\": " + body);
                return LicenseCheckResponse.NO_RESPONSE;
            }
            catch (Exception e)
            {
                Log.Error("License check failed: " + e.Message + "\n\n" + e.StackTrace);
                return LicenseCheckResponse.NO_RESPONSE;
            }
        }
    }
}
