/*
 * Holds one lazily created instance with the settings profiles, app settings and license.
 * ApplySettingsProfile copies a profile's settings into AppSettings. It then has the main window,
 * every portal, tab and item view model re-raise their notifications, and finally saves the
 * settings. With prompting on, the profile is applied only if the yes callback runs before
 * ShowYesNo returns.
 */
using Portals.Model;
using Portals.Properties;
using Portals.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace Portals.Services.ProvidedServices
{
    public sealed class SettingsService
    {
        /// <summary>
        /// Lazy defaults to thread-safe creation, so the private constructor runs once, on first
        /// access to Instance.
        /// </summary>
        private static readonly Lazy<SettingsService> lazy = new Lazy<SettingsService>(() => new SettingsService());

        public static SettingsService Instance { get => lazy.Value; }

        public static bool DebugMode = false;

        public Utils.ObservableRangeCollection<SettingsProfile> SettingsProfiles { get; set; } = new Utils.ObservableRangeCollection<SettingsProfile>();

        public AppSettings AppSettings { get; set; } = new AppSettings();

        public Model.License License { get; set; } = new Model.License();

        private SettingsService() { }

        public void ApplySettingsProfile(SettingsProfile profile, bool prompt = true)
        {
            // A null profile returns before any prompt, change or save.
            if (profile == null) return;

            bool confirmed = false;

            if (prompt)
            {
                MessageBoxService.Instance.ShowYesNo(Resources.AreYouSure, Resources.AreYouSure, () =>
                {
                    confirmed = true;
                }, () =>
                {
                    // no action
                });
            }

            // If the dialog did not set confirmed synchronously, the method returns and nothing is
            // applied or saved.
            if (prompt && !confirmed)
                return;

            // The settings are deep-copied so later edits to AppSettings do not change the stored
            // profile.
            AppSettings.PortalSettings = SerializerService.Instance.DeepCopy(profile.Settings);

            // Notifications go top-down so all bound views reread the newly assigned settings.
            AppManagerService.Instance.MainWindowViewModel.PtlSettings.NotifyAll();

            foreach (PortalWindowViewModel portal in PortalService.Instance.Portals)
            {
                portal.PtlSettings.NotifyAll();

                foreach (PortalTabViewModel portalTab in portal.Tabs)
                {
                    portalTab.NotifyAll();

                    foreach (PortalItemViewModel portalItem in portalTab.Items)
                    {
                        portalItem.NotifyAll();
                    }
                }
            }

            // The settings are saved only after all notifications.
            SerializerService.Instance.SaveAppSettings(AppSettings);
        }

        /// <summary>
        /// This is a linear scan that returns the first profile whose Id equals id by ordinal
        /// comparison, or null if none matches.
        /// </summary>
        public SettingsProfile GetSettingsProfileById(string id)
        {
            foreach (SettingsProfile profile in SettingsProfiles)
            {
                if (profile.Id == id) return profile;
            }

            return null;
        }

    }
}
