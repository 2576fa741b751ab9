// Stand-in for the program's licence server (it can't be had here): an HTTP server on 127.0.0.1 that
// answers every request (any path, any method, any licence key) with 404 and
// {"success":false,"message":"That license does not exist for the provided product."}, i.e. the
// licence is invalid. It always refuses; nothing makes it accept.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Portals.Stubs
{
    public sealed class LicenseServerStandIn : IDisposable
    {
        private static readonly byte[] Refusal = Encoding.UTF8.GetBytes(
            "{\"success\":false,\"message\":\"That license does not exist for the provided product.\"}");

        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        private LicenseServerStandIn(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _thread = new Thread(Serve) { IsBackground = true, Name = "LicenseServerStandIn" };
        }

        /// <summary>The address it listens on, e.g. "http://127.0.0.1:5099/".</summary>
        public string Url { get; }

        /// <summary>
        /// Starts listening on 127.0.0.1:port; requests are answered on a background thread until Stop.
        /// </summary>
        public static LicenseServerStandIn Start(int port)
        {
            LicenseServerStandIn server = new LicenseServerStandIn(port);
            server._listener.Start();
            server._thread.Start();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
            _thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    // Stop closed the listener.
                    return;
                }
                Refuse(context.Response);
            }
        }

        private static void Refuse(HttpListenerResponse response)
        {
            try
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = Refusal.Length;
                response.OutputStream.Write(Refusal, 0, Refusal.Length);
                response.Close();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException)
            {
                // The client went away before the answer was written; serve the next one.
            }
        }
    }
}
