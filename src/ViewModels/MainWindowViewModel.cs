/*
 * Backs the main window: it exposes commands for window control, theme switching, portal creation
 * and bulk show, hide and close, settings dialogs, external links and license handling, plus the
 * option lists the settings screens bind to. Each command is created lazily on first read and kept
 * in its backing field. Most work is handed to the singleton services (PortalService,
 * SettingsService, LicenseService, PortalSaveService and others), and this view model mainly turns
 * UI actions into those calls. Settings changes, here and in the two child settings view models,
 * only schedule a save once AppManagerService reports the app as loaded. It also acts as the drop
 * target for reordering portals.
 */
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using Microsoft.Win32;
using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Portals.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using WindowsAPICodePack.Dialogs;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Portals.ViewModels
{
    /// <summary>
    /// Inherits change notification from Bindable and implements IDropTarget so the portal list can
    /// be reordered by drag and drop.
    /// </summary>
    public class MainWindowViewModel : Bindable, IDropTarget
    {
        #region Properties



        #region Quick Links

        public string WebsiteURLText => Resources.WebsiteURL;

        DelegateCommand _donateCommand;

        /// <summary>
        /// The null-coalescing assignment builds the command on first read and then returns the
        /// same instance to every binding.
        /// </summary>
        public DelegateCommand DonateCommand => _donateCommand ?? (_donateCommand = new DelegateCommand(ExecuteDonateCommand));

        void ExecuteDonateCommand()
        {
            Process.Start(new ProcessStartInfo(Resources.DonateURL) { UseShellExecute = true });
        }

        DelegateCommand _checkForUpdateCommand;

        public DelegateCommand CheckForUpdateCommand => _checkForUpdateCommand ?? (_checkForUpdateCommand = new DelegateCommand(ExecuteCheckForUpdateCommand));

        void ExecuteCheckForUpdateCommand()
        {
            // Runs a user-triggered update check with the current auto-update setting and passes a
            // callback that raises a change for AutoUpdate, so bindings to that setting refresh
            // when the service uses the callback.
            UpdateService.Instance.CheckForUpdate(true, SettingsService.Instance.AppSettings.AutoUpdate.Value, new DelegateCommand(() => { AppSettings.NotifyPropertyChanged("AutoUpdate"); }));
        }

        DelegateCommand _openWebsiteCommand;

        public DelegateCommand OpenWebsiteCommand => _openWebsiteCommand ?? (_openWebsiteCommand = new DelegateCommand(ExecuteOpenWebsiteCommand));

        void ExecuteOpenWebsiteCommand()
        {
            Process.Start(new ProcessStartInfo(Resources.WebsiteURL) { UseShellExecute = true });
        }

        #endregion

        #region Commands
        DelegateCommand<Window> _closeWindowCommand;

        public DelegateCommand<Window> CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand<Window>(ExecuteCloseWindowCommand));

        /// <summary>
        /// Hides rather than closes, so the window can be shown again with ShowWindowCommand; a
        /// null parameter falls back to ThisWindow.
        /// </summary>
        void ExecuteCloseWindowCommand(Window window)
        {
            if (window == null)
            {
                ThisWindow.Hide();
            }
            else
            {
                window.Hide();
            }
        }

        DelegateCommand<Window> _maximizeWindowCommand;

        public DelegateCommand<Window> MaximizeWindowCommand => _maximizeWindowCommand ?? (_maximizeWindowCommand = new DelegateCommand<Window>(ExecuteMaximizeWindowCommand));

        /// <summary>
        /// Toggles between maximized and normal; any exception, including one from a null window,
        /// is swallowed so the command never surfaces an error.
        /// </summary>
        void ExecuteMaximizeWindowCommand(Window window)
        {
            try
            {
                if (window.WindowState == WindowState.Maximized)
                {
                    window.WindowState = WindowState.Normal;
                }
                else
                {
                    window.WindowState = WindowState.Maximized;
                }
            }
            catch
            {
                //Eat it
            }
        }

        DelegateCommand<Window> _minimizeWindowCommand;

        public DelegateCommand<Window> MinimizeWindowCommand => _minimizeWindowCommand ?? (_minimizeWindowCommand = new DelegateCommand<Window>(ExecuteMinimizeWindowCommand));

        void ExecuteMinimizeWindowCommand(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }

        DelegateCommand _toggleThemeCommand;

        public DelegateCommand ToggleThemeCommand => _toggleThemeCommand ?? (_toggleThemeCommand = new DelegateCommand(ExecuteToggleThemeCommand));

        /// <summary>
        /// Only the exact light theme path switches to dark; any other value, such as the dark path
        /// or an empty string, switches to light.
        /// </summary>
        void ExecuteToggleThemeCommand()
        {
            if (AppSettings.Theme == "Themes/Light.xaml")
            {
                AppSettings.Theme = "Themes/Dark.xaml";
            }
            else
            {
                AppSettings.Theme = "Themes/Light.xaml";
            }
        }

        DelegateCommand<Window> _showWindowCommand;

        public DelegateCommand<Window> ShowWindowCommand => _showWindowCommand ?? (_showWindowCommand = new DelegateCommand<Window>(ExecuteShowWindowCommand));

        /// <summary>
        /// Mirrors the close command: a null parameter shows ThisWindow, otherwise the given window
        /// is shown.
        /// </summary>
        void ExecuteShowWindowCommand(Window window)
        {
            if (window == null)
            {
                ThisWindow.Show();
            }
            else
            {
                window.Show();
            }
        }

        DelegateCommand _exitApplicationCommand;

        public DelegateCommand ExitApplicationCommand => _exitApplicationCommand ?? (_exitApplicationCommand = new DelegateCommand(ExecuteExitApplicationCommand));

        void ExecuteExitApplicationCommand()
        {
            Application.Current.Shutdown();
        }

        DelegateCommand _newPortalWindowCommand;

        public DelegateCommand NewPortalWindowCommand => _newPortalWindowCommand ?? (_newPortalWindowCommand = new DelegateCommand(ExecuteNewPortalWindowCommand));

        void ExecuteNewPortalWindowCommand()
        {
            OpenNewPortal();
        }

        DelegateCommand _showAllPortalsCommand;

        public DelegateCommand ShowAllPortalsCommand => _showAllPortalsCommand ?? (_showAllPortalsCommand = new DelegateCommand(ExecuteShowAllPortalsCommand));

        void ExecuteShowAllPortalsCommand()
        {
            PortalService.Instance.ShowAllPortals();
        }

        DelegateCommand _hideAllPortalsCommand;

        public DelegateCommand HideAllPortalsCommand => _hideAllPortalsCommand ?? (_hideAllPortalsCommand = new DelegateCommand(ExecuteHideAllPortalsCommand));

        void ExecuteHideAllPortalsCommand()
        {
            PortalService.Instance.HideAllPortals();
        }

        DelegateCommand _closeAllPortalsCommand;

        public DelegateCommand CloseAllPortalsCommand => _closeAllPortalsCommand ?? (_closeAllPortalsCommand = new DelegateCommand(ExecuteCloseAllPortalsCommand));

        void ExecuteCloseAllPortalsCommand()
        {
            PortalService.Instance.CloseAllPortals();
        }


        #region Open Settings Profiles, Display Setups and Layouts button

        DelegateCommand _openSettingsProfilesCommand;

        public DelegateCommand OpenSettingsProfilesCommand => _openSettingsProfilesCommand ?? (_openSettingsProfilesCommand = new DelegateCommand(ExecuteOpenSettingsProfilesCommand));

        void ExecuteOpenSettingsProfilesCommand()
        {
            SettingsProfileWindow settingsProfileWindow = new SettingsProfileWindow(new SettingsProfilesWindowViewModel());
            // Setting the owner keeps the modal dialog tied to the main window while ShowDialog
            // blocks until it closes.
            settingsProfileWindow.Owner = _thisWindow;
            settingsProfileWindow.ShowDialog();
        }

        DelegateCommand _openDisplaySetupsCommand;

        public DelegateCommand OpenDisplaySetupsCommand => _openDisplaySetupsCommand ?? (_openDisplaySetupsCommand = new DelegateCommand(ExecuteOpenDisplaySetupsCommand));

        void ExecuteOpenDisplaySetupsCommand()
        {
            DisplaySetupsWindow displaySetupsWindow = new DisplaySetupsWindow(new DisplaySetupsWindowViewModel());
            displaySetupsWindow.Owner = _thisWindow;
            displaySetupsWindow.ShowDialog();
        }

        DelegateCommand _openLayoutsCommand;

        public DelegateCommand OpenLayoutsCommand => _openLayoutsCommand ?? (_openLayoutsCommand = new DelegateCommand(ExecuteOpenLayoutsCommand));

        void ExecuteOpenLayoutsCommand()
        {
            LayoutsWindow layoutsWindow = new LayoutsWindow(new LayoutsWindowViewModel());
            layoutsWindow.Owner = _thisWindow;
            layoutsWindow.ShowDialog();
        }
        #endregion

        #endregion

        #region Options

        #region PortalWindowSettings
        /// <summary>
        /// The callback runs on each change of a portal window setting, but only schedules a save
        /// after the app has loaded, so values applied during startup do not trigger one.
        /// </summary>
        public PortalWindowSettingsViewModel PtlSettings { get; } = new PortalWindowSettingsViewModel(false, null, new Action<PropertyChangedEventArgs>((args) =>
        {
            if (AppManagerService.Instance.AppLoaded)
            {
                PortalSaveService.Instance.ScheduleAppSettingsSave();
            }
        }));

        DelegateCommand _selectHeaderBackgroundImageCommand;

        public DelegateCommand SelectHeaderBackgroundImageCommand => _selectHeaderBackgroundImageCommand ?? (_selectHeaderBackgroundImageCommand = new DelegateCommand(ExecuteSelectHeaderBackgroundImageCommand));

        /// <summary>
        /// The file path is assigned only when the user confirms the dialog; on cancel the current
        /// header image path stays as it is.
        /// </summary>
        void ExecuteSelectHeaderBackgroundImageCommand()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp";
            if (openFileDialog.ShowDialog() == true)
                PtlSettings.HeaderBackgroundImagePath = openFileDialog.FileName;
        }

        DelegateCommand _selectContentBackgroundImageCommand;

        public DelegateCommand SelectContentBackgroundImageCommand => _selectContentBackgroundImageCommand ?? (_selectContentBackgroundImageCommand = new DelegateCommand(ExecuteSelectContentBackgroundImageCommand));

        void ExecuteSelectContentBackgroundImageCommand()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp";
            if (openFileDialog.ShowDialog() == true)
                PtlSettings.ContentBackgroundImagePath = openFileDialog.FileName;
        }
        #endregion

        #region AppSettings
        /// <summary>
        /// Same save rule as PtlSettings: changes schedule a save only once the app has loaded.
        /// </summary>
        public AppSettingsViewModel AppSettings { get; } = new AppSettingsViewModel(new Action<PropertyChangedEventArgs>((args) =>
        {
            if (AppManagerService.Instance.AppLoaded)
            {
                PortalSaveService.Instance.ScheduleAppSettingsSave();
            }
        }));

        DelegateCommand _restartPortalsCommand;

        public DelegateCommand RestartPortalsCommand => _restartPortalsCommand ?? (_restartPortalsCommand = new DelegateCommand(ExecuteRestartPortalsCommand));

        void ExecuteRestartPortalsCommand()
        {
            // Delegates the whole restart to AppManagerService, passing true.
            AppManagerService.Instance.RestartApp(true);
        }

        DelegateCommand _selectColumnsCommand;
        public DelegateCommand SelectColumnsCommand => _selectColumnsCommand ?? (_selectColumnsCommand = new DelegateCommand(ExecuteSelectColumnsCommand));

        void ExecuteSelectColumnsCommand()
        {
            // The dialog binds directly to this view model, so column choices it edits land in the
            // same settings; no owner is set on it.
            SelectColumnsWindow selectColumnsWindow = new SelectColumnsWindow();
            selectColumnsWindow.DataContext = this;
            selectColumnsWindow.ShowDialog();
        }

        DelegateCommand _bugReportCommand;

        public DelegateCommand BugReportCommand => _bugReportCommand ?? (_bugReportCommand = new DelegateCommand(ExecuteBugReportCommand));

        void ExecuteBugReportCommand()
        {
            Process.Start(new ProcessStartInfo(Resources.IssuesURL) { UseShellExecute = true });
        }

        DelegateCommand _feedbackCommand;

        public DelegateCommand FeedbackCommand => _feedbackCommand ?? (_feedbackCommand = new DelegateCommand(ExecuteFeedbackCommand));

        void ExecuteFeedbackCommand()
        {
            Process.Start(new ProcessStartInfo(Resources.FeedbackURL) { UseShellExecute = true });
        }

        DelegateCommand _openHelpCommand;

        public DelegateCommand OpenHelpCommand => _openHelpCommand ?? new DelegateCommand(ExecuteOpenHelpCommand);

        void ExecuteOpenHelpCommand()
        {
            Process.Start(new ProcessStartInfo(Resources.HelpURL) { UseShellExecute = true });
        }

        #endregion

        #region License

        DelegateCommand<string> _checkLicenseCommand;

        public DelegateCommand<string> CheckLicenseCommand => _checkLicenseCommand ?? (_checkLicenseCommand = new DelegateCommand<string>(ExecuteCheckLicenseCommand));

        /// <summary>
        /// Checks run in order: a blank key shows a message, and a stored license blocks a new
        /// check whether or not a key is saved with it. Otherwise the trimmed key is sent to
        /// LicenseService, so " ABC " is checked and stored as "ABC". On a valid result the license
        /// is marked, saved and both computed properties are re-notified; any other result shows an
        /// error. Exceptions from the check are swallowed without a message.
        /// </summary>
        async void ExecuteCheckLicenseCommand(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                MessageBoxService.Instance.ShowMessage(Properties.Resources.InvalidLicenseKey, Properties.Resources.EnterLicenseKeyBlankMessage);
            }
            else if (SettingsService.Instance.License.IsLicensed && !string.IsNullOrWhiteSpace(SettingsService.Instance.License.LicenseKey))
            {
                MessageBoxService.Instance.ShowMessage(Properties.Resources.AlreadyLicensed, Properties.Resources.AlreadyLicensedMessage);
            }
            else if (SettingsService.Instance.License.IsLicensed)
            {
                MessageBoxService.Instance.ShowMessage(Properties.Resources.AlreadyLicensed, Properties.Resources.AlreadyLicensedMessage);
            }
            else
            {
                try
                {
                    var result = await LicenseService.Instance.CheckLicense(key.Trim(), false);
                    if (result == LicenseCheckResponse.LICENSE_VALID)
                    {
                        SettingsService.Instance.License.IsLicensed = true;
                        SettingsService.Instance.License.LicenseKey = key.Trim();

                        // IsLicensed and LicenseKey only read from SettingsService and raise no
                        // change of their own, so they must be notified here for the UI to update.
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLicensed)));
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(LicenseKey)));

                        SerializerService.Instance.SaveLicense(SettingsService.Instance.License);
                    }
                    else
                    {
                        MessageBoxService.Instance.ShowError(Properties.Resources.InvalidLicenseKey, Properties.Resources.InvalidLicenseKeyMessage2);
                    }
                }
                catch
                {

                }
            }
        }

        DelegateCommand _deleteLicenseCommand;

        public DelegateCommand DeleteLicenseCommand => _deleteLicenseCommand ?? (_deleteLicenseCommand = new DelegateCommand(ExecuteDeleteLicenseCommand));

        /// <summary>
        /// The license is cleared and saved only if the yes callback set confirmed before ShowYesNo
        /// returned; otherwise the method exits with nothing changed.
        /// </summary>
        async void ExecuteDeleteLicenseCommand()
        {
            bool confirmed = false;
            MessageBoxService.Instance.ShowYesNo("Delete License", "Are you sure you want to remove your license key?", () =>
            {
                confirmed = true;
            }, null);

            // If user canceled, exit the method
            if (!confirmed)
                return;

            SettingsService.Instance.License.IsLicensed = false;
            SettingsService.Instance.License.LicenseKey = "";
            SerializerService.Instance.SaveLicense(SettingsService.Instance.License);

            // Re-notifies the two computed license properties so bindings read the cleared values.
            NotifyPropertyChanged(nameof(IsLicensed));
            NotifyPropertyChanged(nameof(LicenseKey));
        }
        #endregion

        /// <summary>
        /// Opens a multi-select folder picker that starts in the configured default folder; a
        /// cancel returns without creating anything.
        /// </summary>
        private void OpenNewPortal()
        {
            using (var dialog = new CommonOpenFileDialog())
            {
                dialog.IsFolderPicker = true;
                dialog.Multiselect = true;
                dialog.DefaultDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;
                dialog.InitialDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;
                if (dialog.ShowDialog(_thisWindow) != CommonFileDialogResult.Ok)
                {
                    return;
                }
                // Each selected folder becomes its own portal with a single tab; blank entries and
                // paths that no longer exist are skipped.
                foreach (string folderName in dialog.FileNames)
                {
                    if (!string.IsNullOrWhiteSpace(folderName))
                    {
                        if (Directory.Exists(folderName))
                        {
                            // Left and top are random values from 25 to 249, as Random.Next
                            // excludes its upper bound, while width and height come from the
                            // default portal size settings.
                            PortalService.Instance.CreatePortalWindow(new Portal(new List<PortalTab>() { new PortalTab(folderName) }, new Random().Next(25, 250), new Random().Next(25, 250), SettingsService.Instance.AppSettings.DefaultPortalWidth.Value, SettingsService.Instance.AppSettings.DefaultPortalHeight.Value), true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// These option lists are read straight from Resources on each access and feed the settings
        /// screens' choice controls.
        /// </summary>
        public List<double> FontSizes => Resources.FontSizes;

        public Dictionary<string, int> IconSizes => Resources.IconSizes;

        public Dictionary<string, Dock> HeaderPositions => Resources.HeaderPositions;

        public Dictionary<string, Dock> TabStripPositions => Resources.TabStripPositions;

        public Dictionary<string, Stretch> ImageStretch => Resources.ImageStretch;

        public Dictionary<string, TileMode> TileModes => Resources.TileModes;

        public Dictionary<string, int> ViewTypes => Resources.ViewTypes;

        public Dictionary<string, int> TextAlignments => Resources.TextAlignments;

        public List<System.Windows.Media.FontFamily> FontFamilies
        {
            get
            {
                return Resources.FontFamilies;
            }
        }
        #endregion

        #region License
        /// <summary>
        /// Computed from the shared license settings on each read; changes reach the UI only
        /// through the explicit notifications in the license commands.
        /// </summary>
        public bool IsLicensed => SettingsService.Instance.License.IsLicensed;
        public string LicenseKey => SettingsService.Instance.License.LicenseKey;
        #endregion

        #region Window options
        private bool _windowHidden = false;

        /// <summary>
        /// SetProperty raises the change, and through the OnPropertyChanged override a save is
        /// scheduled once the app has loaded.
        /// </summary>
        public bool WindowHidden
        {
            get
            {
                return _windowHidden;
            }
            set
            {
                SetProperty(ref _windowHidden, value);
            }
        }
        public string VersionNumber => Assembly.GetExecutingAssembly().GetName().Version.ToString();



        #endregion

        #region Portals

        /// <summary>
        /// Set in the constructor to the collection PortalService exposes, so the window lists the
        /// same portal view models the service manages.
        /// </summary>
        public ObservableCollection<PortalWindowViewModel> Portals { get; set; }

        #endregion

        /// <summary>
        /// The main window used as owner for dialogs and as the fallback target when the close or
        /// show commands get a null parameter.
        /// </summary>
        private Window _thisWindow;
        public Window ThisWindow { get { return _thisWindow; } set { _thisWindow = value; } }

        /// <summary>
        /// Getter-only and initialized to false, so bindings to it always read false.
        /// </summary>
        public bool ShowOverrideButtons { get; } = false;

        #endregion

        #region DragDrop Management

        /// <summary>
        /// Accepts every drag over the list, showing an insert marker and a move effect.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            dropInfo.Effects = DragDropEffects.Move;
        }

        /// <summary>
        /// The default handler performs the reorder in the bound collection first; then each portal
        /// window is moved to the bottom in the new list order.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.Drop(dropInfo);
            // The loop runs over a copy so it does not depend on Portals staying unchanged while
            // the windows are moved.
            List<PortalWindowViewModel> portalWindowViewModels = new List<PortalWindowViewModel>(Portals);
            foreach (var viewModel in portalWindowViewModels)
            {
                WindowService.Instance.MoveToBottom(viewModel.ThisWindow);
            }
        }

        void IDropTarget.DragEnter(IDropInfo dropInfo)
        {
            // Intentionally left blank
        }

        void IDropTarget.DragLeave(IDropInfo dropInfo)
        {
            // Intentionally left blank
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only wires up the portal collection; ThisWindow must be assigned separately before
        /// commands that fall back to it or use it as owner run.
        /// </summary>
        public MainWindowViewModel()
        {
            Portals = PortalService.Instance.Portals;
        }

        /// <summary>
        /// Every property change raised by this view model, not only settings, also schedules a
        /// settings save once the app has loaded.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            if (AppManagerService.Instance.AppLoaded) // Can't schedule an option change until the app is loaded!
            {
                PortalSaveService.Instance.ScheduleAppSettingsSave();
            }
        }
        #endregion
    }

}
