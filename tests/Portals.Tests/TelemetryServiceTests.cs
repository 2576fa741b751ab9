/*
 * Checks, with a local HttpListener as the endpoint, that TelemetryService sends no request while
 * disabled and a single POST with an event field once enabled.
 */
using Portals.Services.ProvidedServices;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Portals.Tests
{
    public class TelemetryServiceTests
    {
        [Fact]
        public async Task SendsNothingWhenDisabledAndOneEventWhenEnabled()
        {
            int port = TestNetwork.FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            TelemetryService.Instance.Endpoint = $"http://127.0.0.1:{port}/capture/";

            // The pending GetContextAsync is taken before either send, so a request from the
            // disabled call would complete it. One second passing without completion shows nothing
            // was sent.
            var firstRequest = listener.GetContextAsync();
            TelemetryService.Instance.TelemetryEnabled = false;
            await TelemetryService.Instance.SendPostHogEventAsync();
            Assert.NotSame(firstRequest, await Task.WhenAny(firstRequest, Task.Delay(1000)));

            TelemetryService.Instance.TelemetryEnabled = true;
            var sending = TelemetryService.Instance.SendPostHogEventAsync();
            Assert.Same(firstRequest, await Task.WhenAny(firstRequest, Task.Delay(10000)));
            var context = await firstRequest;
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // Closing the response lets the send finish. The wait on a fresh GetContextAsync below
            // then shows no second request followed.
            context.Response.Close();
            await sending;

            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Contains("\"event\"", body);
            var secondRequest = listener.GetContextAsync();
            Assert.NotSame(secondRequest, await Task.WhenAny(secondRequest, Task.Delay(1000)));
        }
    }
}
