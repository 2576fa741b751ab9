using Portals.Model;
using Portals.Static;
using Portals.Utils;
using Portals.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Holds the saved display setups and reacts to monitor changes by applying the layout
    /// associated with the setup that has just come back.
    /// </summary>
    public sealed class DisplayService
    {
        private static readonly Lazy<DisplayService> lazy = new Lazy<DisplayService>(() => new DisplayService());

        public static DisplayService Instance { get { return lazy.Value; } }

        public ObservableRangeCollection<DisplaySetupViewModel> DisplaySetups { get; } = new ObservableRangeCollection<DisplaySetupViewModel>();

        /// <summary>
        /// The monitors connected now, read afresh on each access.
        /// </summary>
        public DisplaySetup CurrentDisplaySetup => GetCurrentSetupAsDisplaySetup();

        private DisplaySetup _lastHandledSetup;

        private DisplayService()
        {
        }

        public DisplaySetup GetCurrentSetupAsDisplaySetup()
        {
            return new DisplaySetup("_currentDisplaySetup", Display.AllScreens());
        }

        /// <summary>
        /// Replaces DisplaySetups with the saved setups (none when the file can't be read).
        /// </summary>
        public void RetrieveDisplaySetups()
        {
            var setups = SerializerService.Instance.RetrieveDisplaySetups() ?? new List<DisplaySetup>();
            DisplaySetups.ReplaceRange(setups.Select(setup => new DisplaySetupViewModel(setup)));
        }

        /// <summary>
        /// SystemEvents handler. The work is queued to the UI thread rather than waited for, so the
        /// thread delivering the system broadcast is not held while a prompt is open.
        /// </summary>
        public void DisplaySettingsChanged(object sender, EventArgs e)
        {
            Log.Info("Display settings changed.");
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Which setup is active may have changed.
                foreach (var setupViewModel in DisplaySetups)
                {
                    setupViewModel.NotifyPropertyChanged(nameof(DisplaySetupViewModel.IsActive));
                }

                if (!SettingsService.Instance.AppSettings.AutoDetectDisplyChanges.Value)
                {
                    return;
                }

                var current = GetCurrentSetupAsDisplaySetup();
                // Windows reports one change several times: each arrangement is handled once.
                if (current.Equals(_lastHandledSetup))
                {
                    return;
                }
                _lastHandledSetup = current;
                var match = DisplaySetups.FirstOrDefault(vm => vm.ThisDisplaySetup.Equals(current));
                if (match == null)
                {
                    Log.Info("No saved display setup matches the current displays.");
                    return;
                }
                if (!match.AutoApplyLayout)
                {
                    Log.Info($"Display setup {match.ThisDisplaySetup.Name} matches, but does not auto-apply a layout.");
                    return;
                }

                var layout = LayoutService.Instance.FindById(match.ThisDisplaySetup.AssociatedLayoutGuid);
                if (layout == null)
                {
                    Log.Info($"Display setup {match.ThisDisplaySetup.Name} matches, but its layout no longer exists.");
                    return;
                }

                if (SettingsService.Instance.AppSettings.PromptToChangeLayoutOnDisplayChange.Value)
                {
                    bool confirmed = false;
                    // ShowYesNo returns only after the dialog closes, so confirmed holds the answer.
                    MessageBoxService.Instance.ShowYesNo(Properties.Resources.DisplayChangeDetected,
                        Properties.Resources.DisplayChangeMatchingSetupMessage + "\n\n" + Properties.Resources.Apply_Layout + ": " + layout.Name + "\n" + Properties.Resources.CurrentLayoutLostIfNotSaved,
                        () => { confirmed = true; }, null);
                    if (!confirmed)
                    {
                        return;
                    }
                }
                LayoutService.Instance.ApplyLayout(layout, false);
            });
        }
    }
}
