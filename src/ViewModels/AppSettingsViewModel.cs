/*
 * Exposes the application settings to WPF bindings and commands. Most properties read straight
 * from the matching entry in SettingsService.Instance.AppSettings and write back through the base
 * class's UpdateSetting, passing their own name. A few setters also act outside the settings
 * store: LaunchOnStartup edits the per-user Run registry key, Theme swaps the first merged
 * resource dictionary, ReleaseChannel triggers an update check, and LogLevel changes and saves the
 * live logger level. Locale is held only in this object until SaveLocaleCommand writes it to a
 * file and offers a restart. Every change notification raised through the OnPropertyChanged
 * override is also forwarded to an optional callback given at construction.
 */
using Microsoft.Win32;
using Portals.Services.ProvidedServices;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WindowsAPICodePack.Dialogs;

namespace Portals.ViewModels
{
    /// <summary>
    /// Holds no settings of its own apart from the pending locale and its save flag, so several
    /// instances would show the same AppSettings values.
    /// </summary>
    public class AppSettingsViewModel : Utils.Bindable
    {
        /// <summary>
        /// Becomes true only when Locale changes after the app has loaded. The save command clears
        /// it before writing and sets it back only if the write fails, so the user can retry.
        /// </summary>
        private bool _localeSaveEnabled = false;
        /// <summary>
        /// Not backed by AppSettings. The value lives here until ExecuteSaveLocaleCommand writes it
        /// to the locale file.
        /// </summary>
        private string _locale = string.Empty;
        private DelegateCommand<string> _saveLocaleCommand;
        private DelegateCommand _exportSettingsCommand;
        private DelegateCommand _importSettingsCommand;
        private DelegateCommand _changeShowHideAllKeyboardShortcutCommand;
        private DelegateCommand _changePeekKeyboardShortcutCommand;
        private DelegateCommand _changeDefaultFolderPickerFolderCommand;
        private DelegateCommand _fullResetCommand;
        /// <summary>
        /// Lets an owner react to this view model's notifications without subscribing to
        /// PropertyChanged. Null means nothing is forwarded.
        /// </summary>
        private Action<PropertyChangedEventArgs> PropertyChangedCallback { get; set; }

        public AppSettingsViewModel(Action<PropertyChangedEventArgs> propertyChangedCallback = null)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // Runs after the base notification, so bound views have already been told about the
            // change when the callback sees it.
            PropertyChangedCallback?.Invoke(args);
        }

        /// <summary>
        /// The lookup tables are fetched from Static.Resources on every get and are not cached
        /// here.
        /// </summary>
        public Dictionary<string, string> ReleaseChannels => Static.Resources.ReleaseChannels;
        public Dictionary<string, Static.LogLevel> LogLevels => Static.Resources.LogLevels;
        public Dictionary<string, string> ValidLocales => Static.Resources.ValidLocales;
        public Dictionary<string, IEasingFunction> AnimationEases => Static.Resources.AnimationEases;
        public Dictionary<string, string> Themes => Static.Resources.Themes;
        public List<string> FilePreviewIntegrations => Static.Resources.FilePreviewIntegrations;

        // Bindables
        public bool LaunchOnStartup
        {
            get => SettingsService.Instance.AppSettings.LaunchOnStartup.Value;
            set
            {
                // The setting is stored before the registry is touched. The Run entry is then
                // written or removed to match the new value.
                UpdateSetting(SettingsService.Instance.AppSettings.LaunchOnStartup, value, nameof(LaunchOnStartup));
                // Opens the key writable; `using var` disposes it when the setter returns.
                using var key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                var entryAssembly = Assembly.GetEntryAssembly();
                // The value name is the entry assembly's name and the data is the running
                // process's path. A later move of the executable is only picked up when this
                // setter runs again.
                Static.Log.Debug($"Setting {key.Name} to: {entryAssembly.GetName().Name} -> {Environment.ProcessPath}");
                // The value name is the entry assembly name and the data is the executable's path
                // (the assembly's own location is a .dll), so moving the executable leaves a stale
                // path until this setter runs again.
                if (value)
                    key.SetValue(entryAssembly.GetName().Name, Environment.ProcessPath);
                else
                    key.DeleteValue(entryAssembly.GetName().Name, false);
            }
        }
        public bool AutoUpdate
        {
            get => SettingsService.Instance.AppSettings.AutoUpdate.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.AutoUpdate, value, nameof(AutoUpdate));
        }
        public bool PromptBeforeClosingPortal
        {
            get => SettingsService.Instance.AppSettings.PromptBeforeClosingPortal.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.PromptBeforeClosingPortal, value, nameof(PromptBeforeClosingPortal));
        }
        public bool ShiftDeleteToSkipRecycleBin
        {
            get => SettingsService.Instance.AppSettings.ShiftDeleteToSkipRecycleBin.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.ShiftDeleteToSkipRecycleBin, value, nameof(ShiftDeleteToSkipRecycleBin));
        }
        public string DefaultFolderPickerFolder
        {
            get => SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.DefaultFolderPickerFolder, value, nameof(DefaultFolderPickerFolder));
        }
        public bool ShowHideAllHotkeyEnabled
        {
            get => SettingsService.Instance.AppSettings.ShowHideAllHotkeyEnabled.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.ShowHideAllHotkeyEnabled, value, nameof(ShowHideAllHotkeyEnabled));
        }
        public bool PromptToChangeLayoutOnDisplayChange
        {
            get => SettingsService.Instance.AppSettings.PromptToChangeLayoutOnDisplayChange.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.PromptToChangeLayoutOnDisplayChange, value, nameof(PromptToChangeLayoutOnDisplayChange));
        }
        public string ReleaseChannel
        {
            get => SettingsService.Instance.AppSettings.ReleaseChannel.Value;
            set
            { 
                UpdateSetting(SettingsService.Instance.AppSettings.ReleaseChannel, value, nameof(ReleaseChannel));
                // Runs on every assignment, whether or not the stored value changed.
                UpdateService.Instance.CheckForUpdate();
            }
        }
        public bool AutoDetectDisplyChanges
        {
            get => SettingsService.Instance.AppSettings.AutoDetectDisplyChanges.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.AutoDetectDisplyChanges, value, nameof(AutoDetectDisplyChanges));
        }
        public bool PeekEnabled
        {
            get => SettingsService.Instance.AppSettings.PeekEnabled.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.PeekEnabled, value, nameof(PeekEnabled));
        }
        public bool DoubleClickDesktopToShowHideAllPortals
        {
            get => SettingsService.Instance.AppSettings.DoubleClickDesktopToShowHideAllPortals.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.DoubleClickDesktopToShowHideAllPortals, value, nameof(DoubleClickDesktopToShowHideAllPortals));
        }
        public bool SnapToOtherPortals
        {
            get => SettingsService.Instance.AppSettings.SnapToOtherPortals.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.SnapToOtherPortals, value, nameof(SnapToOtherPortals));
        }
        public int SelectedFilePreviewIntegration
        {
            get => SettingsService.Instance.AppSettings.SelectedFilePreviewIntegration.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.SelectedFilePreviewIntegration, value, nameof(SelectedFilePreviewIntegration));
        }
        public bool BringPortalToTopOnMouseOver
        {
            get => SettingsService.Instance.AppSettings.BringPortalToTopOnMouseOver.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.BringPortalToTopOnMouseOver, value, nameof(BringPortalToTopOnMouseOver));
        }
        public List<int> PeekKeyboardShortcut
        {
            get => SettingsService.Instance.AppSettings.PeekKeyboardShortcut.Value;
            // The extra name is the formatted text property derived from this list, passed so it
            // can be refreshed together with the list.
            set => UpdateSetting(SettingsService.Instance.AppSettings.PeekKeyboardShortcut, value, nameof(PeekKeyboardShortcut), new string[] { nameof(PeekKeyboardShortcutText) });
        }
        public List<int> ShowHideAllKeyboardShortcut
        {
            get => SettingsService.Instance.AppSettings.ShowHideAllKeyboardShortcut.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.ShowHideAllKeyboardShortcut, value, nameof(ShowHideAllKeyboardShortcut), new string[] { nameof(ShowHideAllKeyboardShortcutText) });
        }
        public bool CacheIconsPerFileExtension
        {
            get => SettingsService.Instance.AppSettings.CacheIconsPerFileExtension.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.CacheIconsPerFileExtension, value, nameof(CacheIconsPerFileExtension));
        }
        public string Theme
        {
            get => SettingsService.Instance.AppSettings.Theme.Value;
            set
            {
                // Assumes the theme dictionary sits at index 0 of the merged dictionaries. The
                // value is used as a relative URI, and the swap happens before the setting is
                // stored.
                Application.Current.Resources.MergedDictionaries[0].Source = new Uri(value, UriKind.Relative);
                UpdateSetting(SettingsService.Instance.AppSettings.Theme, value, nameof(Theme));
            }
        }
        public double DefaultPortalWidth
        {
            get => SettingsService.Instance.AppSettings.DefaultPortalWidth.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.DefaultPortalWidth, value, nameof(DefaultPortalWidth));
        }
        public double DefaultPortalHeight
        {
            get => SettingsService.Instance.AppSettings.DefaultPortalHeight.Value;
            set => UpdateSetting(SettingsService.Instance.AppSettings.DefaultPortalHeight, value, nameof(DefaultPortalHeight));
        }
        public string PeekKeyboardShortcutText
        {
            get
            {
                // Converts each stored virtual-key code to a WPF Key. Left or right Ctrl becomes
                // "CTRL+" and left or right Shift becomes "SHIFT+"; any other key, Alt included,
                // is appended by its enum name with no separator. Example: [0xA2, 0x50] maps to
                // LeftCtrl then P, giving "CTRL+P". An empty list gives "".
                var shortcutString = "";
                foreach (var key in PeekKeyboardShortcut)
                {
                    var wpfKey = KeyInterop.KeyFromVirtualKey(key);
                    if (wpfKey.ToString().Equals("LeftCtrl") || wpfKey.ToString().Equals("RightCtrl"))
                        shortcutString += "CTRL+";
                    else if (wpfKey.ToString().Equals("LeftShift") || wpfKey.ToString().Equals("RightShift"))
                        shortcutString += "SHIFT+";
                    else
                        shortcutString += wpfKey.ToString();
                }
                return shortcutString;
            }
        }
        /// <summary>
        /// Uses the same formatting rules as PeekKeyboardShortcutText.
        /// </summary>
        public string ShowHideAllKeyboardShortcutText
        {
            get
            {
                var shortcutString = "";
                // Reads the list through the property, so each get reflects the current stored
                // shortcut.
                foreach (var key in ShowHideAllKeyboardShortcut)
                {
                    var wpfKey = KeyInterop.KeyFromVirtualKey(key);
                    if (wpfKey.ToString().Equals("LeftCtrl") || wpfKey.ToString().Equals("RightCtrl"))
                        shortcutString += "CTRL+";
                    else if (wpfKey.ToString().Equals("LeftShift") || wpfKey.ToString().Equals("RightShift"))
                        shortcutString += "SHIFT+";
                    else
                        shortcutString += wpfKey.ToString();
                }
                return shortcutString;
            }
        }
        public bool LocaleSaveEnabled
        {
            get => _localeSaveEnabled;
            set => SetProperty(ref _localeSaveEnabled, value);
        }
        public string Locale
        {
            get => _locale; 
            set
            {
                // Assignments made before AppManagerService reports AppLoaded leave the save flag
                // unchanged, so only later edits make the locale saveable.
                SetProperty(ref _locale, value);
                if (AppManagerService.Instance.AppLoaded)
                    LocaleSaveEnabled = true;
            }
        }
        public Static.LogLevel LogLevel
        {
            // Backed by the live logger level rather than AppSettings. The setter applies the
            // level at once and persists it separately through SerializerService.
            get => Static.Log.Level;
            set
            {
                Static.Log.Level = value;
                SerializerService.Instance.SaveLogLevel(value);
                // Raised by hand because there is no backing field for SetProperty to compare and
                // set.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LogLevel)));
            }
        }

        // Delegates
        public DelegateCommand<string> SaveLocaleCommand => _saveLocaleCommand ?? (_saveLocaleCommand = new DelegateCommand<string>(ExecuteSaveLocaleCommand));
        /// <summary>
        /// Each command is created on first access and reused after that.
        /// </summary>
        public DelegateCommand ExportSettingsCommand => _exportSettingsCommand ?? (_exportSettingsCommand = new DelegateCommand(ExecuteExportSettingsCommand));
        public DelegateCommand ImportSettingsCommand => _importSettingsCommand ?? (_importSettingsCommand = new DelegateCommand(ExecuteImportSettingsCommand));
        public DelegateCommand ChangeShowHideAllKeyboardShortcutCommand => _changeShowHideAllKeyboardShortcutCommand ?? (_changeShowHideAllKeyboardShortcutCommand = new DelegateCommand(ExecuteChangeShowHideAllKeyboardShortcutCommand));
        public DelegateCommand ChangePeekKeyboardShortcutCommand => _changePeekKeyboardShortcutCommand ?? (_changePeekKeyboardShortcutCommand = new DelegateCommand(ExecuteChangePeekKeyboardShortcutCommand));
        public DelegateCommand ChangeDefaultFolderPickerFolderCommand => _changeDefaultFolderPickerFolderCommand ?? (_changeDefaultFolderPickerFolderCommand = new DelegateCommand(ExecuteChangeDefaultFolderPickerFolderCommand));
        public DelegateCommand FullResetCommand => _fullResetCommand ?? (_fullResetCommand = new DelegateCommand(ExecuteFullResetCommand));

        // Delegate implementations
        private void ExecuteSaveLocaleCommand(string locale)
        {
            // Cleared before the write so the save cannot be triggered again while this one is in
            // progress.
            LocaleSaveEnabled = false;
            try
            {
                Static.Log.Info($"Setting locale to: {locale}");
                // Overwrites the locale file with just the locale string. Per the prompt below,
                // the language change needs a restart to take effect.
                using (var writer = new StreamWriter(EntryPoint.localeFilePath))
                    writer.Write(locale);
                var restart = false;
                // The restart flag is set only by the Yes callback, so the check below sees true
                // only if ShowYesNo runs that callback before returning.
                MessageBoxService.Instance.ShowYesNo(Properties.Resources.RestartRequired, Properties.Resources.RestartLanguageChangeMessage, () => { restart = true; });
                if (restart) 
                    AppManagerService.Instance.RestartApp(false);
            }
            catch (Exception e)
            {
                // Logs the message and stack trace, re-enables saving so the user can try again,
                // then shows the error message.
                Static.Log.Error($"Failed to save language change.\n\n{e.Message}\n\n{e.StackTrace}");
                LocaleSaveEnabled = true;
                MessageBoxService.Instance.ShowError(Properties.Resources.Error, e.Message);
            }
        }
        private void ExecuteExportSettingsCommand()
        {
            // Export, import and full reset are handed entirely to SerializerService; this view
            // model adds no state of its own for them.
            SerializerService.Instance.ExportSettings();
        }
        private void ExecuteImportSettingsCommand()
        {
            SerializerService.Instance.ImportSettings();
        }
        private void ExecuteChangeShowHideAllKeyboardShortcutCommand()
        {
            // The chooser reports the chosen virtual-key codes through this callback. Assigning
            // through the property stores them via UpdateSetting before the text notification is
            // raised.
            var chooser = new Views.KeyboardShortcutChooser(result => 
            {
                ShowHideAllKeyboardShortcut = result;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowHideAllKeyboardShortcutText)));
            });
            // Modal, so the callback (if the chooser invokes it) has run by the time ShowDialog
            // returns.
            chooser.ShowDialog();
        }
        private void ExecuteChangePeekKeyboardShortcutCommand()
        {
            var chooser = new Views.KeyboardShortcutChooser(result =>
            {
                PeekKeyboardShortcut = result;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PeekKeyboardShortcutText)));
            });
            // Same flow as the show/hide-all shortcut, but it updates the peek shortcut and its
            // text.
            chooser.ShowDialog();
        }
        private void ExecuteChangeDefaultFolderPickerFolderCommand()
        {
            ChangeDefaultFolderPickerFolder();
        }
        private void ExecuteFullResetCommand()
        {
            SerializerService.Instance.FullReset();
        }

        // Methods
        private void ChangeDefaultFolderPickerFolder()
        {
            // Both the default and initial directories start at the current setting. The dialog is
            // disposed when the block ends.
            using (var dialog = new CommonOpenFileDialog()
            {
                IsFolderPicker = true,
                DefaultDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value,
                InitialDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value
            })
            {
                // Owned by the main window. Any result other than Ok, such as cancelling, leaves
                // the setting unchanged.
                if (dialog.ShowDialog(Application.Current.MainWindow) != CommonFileDialogResult.Ok)
                    return;
                var folderPath = dialog.FileName;
                // Blank paths and folders that no longer exist are ignored without a message. A
                // valid path is assigned through the property so it goes through UpdateSetting.
                if (!string.IsNullOrWhiteSpace(folderPath))
                {
                    if (Directory.Exists(folderPath))
                        DefaultFolderPickerFolder = folderPath;
                }
            }
        }
    }
}
