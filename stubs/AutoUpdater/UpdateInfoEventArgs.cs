// Stand-in for Autoupdater.NET's AutoUpdaterDotNET.UpdateInfoEventArgs and CheckForUpdateEventHandler
// (the package is not served here): the result of an update check.
using System;

namespace AutoUpdaterDotNET
{
    public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

    public class UpdateInfoEventArgs : EventArgs
    {
        /// <summary>The newest version the release channel offers (its &lt;version&gt;).</summary>
        public string CurrentVersion { get; set; }

        /// <summary>The version of the running program.</summary>
        public Version InstalledVersion { get; set; }

        /// <summary>Where the release notes are (the channel's &lt;changelog&gt;).</summary>
        public string ChangelogURL { get; set; }

        /// <summary>Where the installer is (the channel's &lt;url&gt;).</summary>
        public string DownloadURL { get; set; }

        /// <summary>Whether CurrentVersion is newer than InstalledVersion.</summary>
        public bool IsUpdateAvailable { get; set; }

        /// <summary>Why the check failed; null when it succeeded.</summary>
        public Exception Error { get; set; }
    }
}
