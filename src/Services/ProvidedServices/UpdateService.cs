using AutoUpdaterDotNET;
using Portals.Static;
using Portals.ViewModels;
using Portals.Views;
using Prism.Commands;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Checks the selected release channel for a newer version and offers, or installs, it.
    /// </summary>
    public sealed class UpdateService
    {
        private static readonly Lazy<UpdateService> lazy = new Lazy<UpdateService>(() => new UpdateService());

        public static UpdateService Instance { get { return lazy.Value; } }

        /// <summary>
        /// The options of the latest CheckForUpdate, read when its answer arrives.
        /// </summary>
        private bool _userRequested;
        private bool _autoUpdate;
        private DelegateCommand _autoUpdateChanged;

        private UpdateService()
        {
            // Subscribed once here, not per check, so each answer is handled once.
            AutoUpdater.CheckForUpdateEvent += OnCheckForUpdate;
        }

        /// <param name="userRequested">The user asked for the check, so "no update" and failures are reported.</param>
        /// <param name="autoUpdate">Install an available update at once, without showing the update window.</param>
        /// <param name="autoUpdateChanged">Run when the update window's auto-update choice changes.</param>
        public void CheckForUpdate(bool userRequested = false, bool autoUpdate = false, DelegateCommand autoUpdateChanged = null)
        {
            _userRequested = userRequested;
            _autoUpdate = autoUpdate;
            _autoUpdateChanged = autoUpdateChanged;
            try
            {
                string channel = SettingsService.Instance.AppSettings.ReleaseChannel.Value;
                Log.Info($"Checking for updates on the {channel} channel...");
                // The answer arrives on a background thread through OnCheckForUpdate.
                AutoUpdater.Start(Resources.ReleaseChannels[channel]);
            }
            catch (Exception e)
            {
                ReportFailure(e);
            }
        }

        private void OnCheckForUpdate(UpdateInfoEventArgs args)
        {
            bool userRequested = _userRequested;
            bool autoUpdate = _autoUpdate;
            DelegateCommand autoUpdateChanged = _autoUpdateChanged;

            if (args.Error != null)
            {
                ReportFailure(args.Error);
                return;
            }

            if (!args.IsUpdateAvailable)
            {
                Log.Info("No update available.");
                if (userRequested)
                {
                    MessageBoxService.Instance.ShowMessage(Properties.Resources.UpdateCheck, Properties.Resources.OnLatestVersion);
                }
                return;
            }

            Log.Info($"Update available: {args.CurrentVersion} (installed {args.InstalledVersion})");
            if (autoUpdate)
            {
                DownloadUpdate(args);
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                var updateWindow = new UpdateWindow(new UpdateWindowViewModel());
                updateWindow.SetUpdateData(args);
                updateWindow.SetAutoUpdateChangeCommand(autoUpdateChanged);
                // "Remind me later" and the auto-update choice change the app settings: saved when the
                // window closes.
                updateWindow.Closed += (s, e) => PortalSaveService.Instance.ScheduleAppSettingsSave();
                updateWindow.Show();
            });
        }

        /// <summary>
        /// Downloads and starts the installer, then shuts the program down so the installer can
        /// replace it. The download runs off the calling (often the UI) thread.
        /// </summary>
        public void DownloadUpdate(UpdateInfoEventArgs args)
        {
            Task.Run(() =>
            {
                try
                {
                    Log.Info($"Downloading update {args.CurrentVersion} from {args.DownloadURL}");
                    if (AutoUpdater.DownloadUpdate(args))
                    {
                        Log.Info("Installer started, shutting down...");
                        Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown());
                    }
                    else
                    {
                        Log.Error("The update installer was not started.");
                        MessageBoxService.Instance.ShowError(Properties.Resources.Failed, "The update could not be downloaded or started.");
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Failed to download the update: " + e.Message + "\n\n" + e.StackTrace);
                    MessageBoxService.Instance.ShowError(Properties.Resources.Failed, "The update could not be downloaded or started.\n\n" + e.Message);
                }
            });
        }

        private void ReportFailure(Exception e)
        {
            Log.Error("Update check failed: " + e.Message + "\n\n" + e.StackTrace);
            if (_userRequested)
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.UpdateCheckFailed, Properties.Resources.UpdateCheckFailedMessage);
            }
        }
    }
}
