using Portals.Static;
using System;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Sends the anonymous launch event to the analytics service. Uses no WPF types.
    /// </summary>
    public sealed class TelemetryService
    {
        private static readonly Lazy<TelemetryService> lazy = new Lazy<TelemetryService>(() => new TelemetryService());

        public static TelemetryService Instance { get { return lazy.Value; } }

        private const string ApiKey = "<POSTHOG_API_KEY>";

        /// <summary>
        /// False when EntryPoint finds the .disableTelemetry file; then nothing is sent.
        /// </summary>
        public bool TelemetryEnabled { get; set; } = true;

        public string Endpoint { get; set; } = "https://app.posthog.com/capture/";

        private static readonly HttpClient client = new HttpClient();

        private TelemetryService()
        {
        }

        /// <summary>
        /// When enabled, POSTs one "app launched" event (version and OS) and returns the task of
        /// that request; a failure is logged, never thrown. When disabled, returns a completed task.
        /// </summary>
        public Task SendPostHogEventAsync()
        {
            if (!TelemetryEnabled)
            {
                return Task.CompletedTask;
            }
            return SendLaunchEventAsync();
        }

        private async Task SendLaunchEventAsync()
        {
            try
            {
                string json = JsonSerializer.Serialize(new
                {
                    api_key = ApiKey,
                    @event = "app_launched",
                    distinct_id = GetDistinctId(),
                    properties = new
                    {
                        version = Assembly.GetExecutingAssembly().GetName().Version?.ToString(),
                        os = RuntimeInformation.OSDescription
                    }
                });
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(Endpoint, content).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    Log.Debug("Launch event sent.");
                }
                else
                {
                    Log.Warning($"Launch event refused: {(int)response.StatusCode}");
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to send launch event: " + e.Message);
            }
        }

        /// <summary>
        /// An anonymous id that stays the same for one user on one machine: a hash, so neither
        /// name leaves the machine.
        /// </summary>
        private static string GetDistinctId()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
            return Convert.ToHexString(hash);
        }
    }
}
