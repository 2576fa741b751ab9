/*
 * Fetches a key=value text file over HTTP once, when the instance is first used, and answers
 * lookups from the parsed dictionary. The constructor picks the address from the release channel
 * setting and calls GetConfig synchronously, so the first read of Instance waits on the network. A
 * failure is logged and stops parsing, leaving only the pairs read so far; if the request itself
 * fails, GetValue returns null for every key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Portals.Services.ProvidedServices
{
    public sealed class RemoteConfigService
    {

        private static readonly Lazy<RemoteConfigService> lazy = new Lazy<RemoteConfigService>(() => new RemoteConfigService());

        public static RemoteConfigService Instance { get { return lazy.Value; } }

        Dictionary<string, string> _config = new Dictionary<string, string>();
        string _remoteConfigURL = "https://config.example/prod/remote-config/portals-remote-config.txt";

        private RemoteConfigService()
        {
            // The second key of ReleaseChannels selects the alternate address; any other channel
            // keeps the default.
            if(SettingsService.Instance.AppSettings.ReleaseChannel.Value == Static.Resources.ReleaseChannels.Keys.ToList()[1])
            {
                _remoteConfigURL = "https://config.example/beta/remote-config/portals-remote-config.txt";
            }
            GetConfig();
        }

        private void GetConfig()
        {
            try
            {
                // The current time in milliseconds is added as a query value so each request has a
                // distinct URL and is not answered from a cache.
                long milli = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                WebRequest request = WebRequest.Create(_remoteConfigURL + "?random=" + milli);
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(dataStream))
                        {
                            while (!sr.EndOfStream)
                            {
                                string line = sr.ReadLine();
                                // Skips blank lines and lines whose first non-space characters are
                                // //.
                                if (line.TrimStart().StartsWith("//") || string.IsNullOrWhiteSpace(line))
                                {
                                    continue;
                                }
                                // Splits at the first '=' only, so values may contain '='. For
                                // example, a=b=c gives key a and value b=c. Lines without '=' are
                                // dropped, and keys and values are not trimmed.
                                string[] split = line.Split(new char[] { '=' }, 2);
                                if (split.Length == 2)
                                {
                                    // A repeated key keeps its first value; parsing goes on.
                                    _config.TryAdd(split[0], split[1]);
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex)
            {
                Static.Log.Error("Failed to get remote config\n\nMessage: " + ex.Message + "\n\nSource: " + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns null both for a missing key and for a key whose value is empty or whitespace, so
        /// callers cannot tell the two apart.
        /// </summary>
        public string GetValue(string key)
        {
            if(_config.ContainsKey(key))
            {
                string value = _config[key];
                return (!string.IsNullOrWhiteSpace(value)) ? value : null;
            }

            return null;
        }
    }
}
