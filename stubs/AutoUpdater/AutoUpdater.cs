// Stand-in for Autoupdater.NET's AutoUpdaterDotNET.AutoUpdater (the package is not served here): reads
// a release channel's XML file over HTTP, compares its version with the running program's, reports
// the result through CheckForUpdateEvent, and downloads and starts the installer.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        /// <summary>
        /// Raised once per Start, on a background thread, with the check's result.
        /// </summary>
        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        /// <summary>
        /// Checks the release channel at appCastUrl on a background thread. Its XML holds an
        /// &lt;item&gt; with &lt;version&gt;, &lt;url&gt; (the installer) and &lt;changelog&gt;.
        /// </summary>
        public static void Start(string appCastUrl)
        {
            Task.Run(() =>
            {
                UpdateInfoEventArgs args = new UpdateInfoEventArgs();
                try
                {
                    args.InstalledVersion = Assembly.GetEntryAssembly().GetName().Version;
                    XDocument appCast = XDocument.Parse(Client.GetStringAsync(appCastUrl).GetAwaiter().GetResult());
                    XElement item = appCast.Root.DescendantsAndSelf("item").First();
                    args.CurrentVersion = item.Element("version").Value.Trim();
                    args.DownloadURL = item.Element("url")?.Value.Trim();
                    args.ChangelogURL = item.Element("changelog")?.Value.Trim();
                    args.IsUpdateAvailable = Version.Parse(args.CurrentVersion) > args.InstalledVersion;
                }
                catch (Exception ex)
                {
                    args.Error = ex;
                }
                CheckForUpdateEvent?.Invoke(args);
            });
        }

        /// <summary>
        /// Downloads the installer at args.DownloadURL into the temp folder (blocking until done) and
        /// starts it. True when it was started; false when the download or the start failed.
        /// </summary>
        public static bool DownloadUpdate(UpdateInfoEventArgs args)
        {
            try
            {
                using HttpResponseMessage response = Client.Send(new HttpRequestMessage(HttpMethod.Get, args.DownloadURL),
                                                                 HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                // The server's file name when it gives one, otherwise the last part of the (final) URL.
                string fileName = response.Content.Headers.ContentDisposition?.FileName?.Trim('"');
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.GetFileName(response.RequestMessage.RequestUri.LocalPath);
                }
                string installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName));
                using (Stream download = response.Content.ReadAsStream())
                using (FileStream file = File.Create(installerPath))
                {
                    download.CopyTo(file);
                }
                return Process.Start(new ProcessStartInfo(installerPath) { UseShellExecute = true }) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
