/*
 * Drives application start-up and system-wide hotkeys. InitializeApp applies remote-config values
 * and builds the main window. It then reads the saved settings, portals, profiles, layouts,
 * display setups and licence in parallel, and pushes them into the shared services. Next it
 * installs global keyboard and mouse hooks, starts the licence, update and font work in the
 * background, and handles a launch argument. The single instance holds the hooks and the set of
 * held keys. InitializeApp must run first, because it creates the hooks that feed
 * OnKeyboardPressed and registers AppClosing, which releases them on exit.
 */
using AutoUpdaterDotNET;
using Portals.Model;
using Portals.Static;
using Portals.ViewModels;
using Portals.Views;
using Portals.Win32;
using Portals.Win32.Enums;
using Prism.Commands;
using Sentry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Keys = System.Windows.Forms.Keys;

namespace Portals.Services.ProvidedServices
{
    public sealed class AppManagerService
    {
        #region Singleton
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance only on first use of Instance, and
        /// only once even if several threads ask at the same time. The private constructor stops
        /// any other instance being made.
        /// </summary>
        private static readonly Lazy<AppManagerService> lazy = new Lazy<AppManagerService>(() => new AppManagerService());
        public static AppManagerService Instance { get => lazy.Value; }

        #endregion
        /// <summary>
        /// Set true near the end of InitializeApp, just before OnComplete runs. The licence check,
        /// update check and font loading started there may still be running at that point.
        /// </summary>
        public bool AppLoaded { get; set; } = false;
        #region Hotkeys
        private GlobalEventHook _keyboardHook;
        private GlobalEventHook _mouseHook;
        /// <summary>
        /// Virtual-key codes currently held, kept by OnKeyboardPressed from the global hook. A
        /// HashSet keeps each key once, however many repeated key-down events arrive for it.
        /// </summary>
        private HashSet<int> keysDown = new HashSet<int>();
        #endregion
        private AppManagerService() { }
        public MainWindowViewModel MainWindowViewModel { get; set; }
        /// <summary>
        /// Runs the start-up steps in a fixed order. Because it is async void, callers cannot await
        /// it, so OnComplete is the only signal that start-up has reached its end.
        /// </summary>
        public async void InitializeApp(Action OnComplete = null)
        {
            Log.Info("App Initialization Started...");
            var initTransaction = SentrySdk.StartTransaction("app-initialization", "initialization");
            #region Remote Config
            // Each remote URL replaces the built-in one in Resources only when the remote value is
            // not null, so keys missing from remote config keep their defaults.
            var donateURL = RemoteConfigService.Instance.GetValue("donate-url");
            if(donateURL != null)
            {
                Resources.DonateURL = donateURL;
            }
            var helpURL = RemoteConfigService.Instance.GetValue("help-url");
            if(helpURL != null)
            {
                Resources.HelpURL = helpURL;
            }
            var issuesURL = RemoteConfigService.Instance.GetValue("issues-url");
            if(issuesURL != null)
            {
                Resources.IssuesURL = issuesURL;
            }
            var feedbackURL = RemoteConfigService.Instance.GetValue("feedback-url");
            if(feedbackURL != null)
            {
                Resources.FeedbackURL = feedbackURL;
            }
            var legalURL = RemoteConfigService.Instance.GetValue("legal-url");
            if(legalURL != null)
            {
                Resources.LegalURL = legalURL;
            }
            var getLicenseURL = RemoteConfigService.Instance.GetValue("get-license-url");
            if(getLicenseURL != null)
            {
                Resources.GetLicenseURL = getLicenseURL;
            }
            var websiteURL = RemoteConfigService.Instance.GetValue("website-url");
            if(websiteURL != null)
            {
                Resources.WebsiteURL = websiteURL;
            }
            #endregion
            Log.Debug("Loading Main Window...");
            #region Main Window
            MainWindowViewModel = new MainWindowViewModel();

            MainWindow mw = new MainWindow(MainWindowViewModel);
            // Forces the Win32 handle to exist now, because the main window may never be shown
            // when portals exist.
            new WindowInteropHelper(mw).EnsureHandle();
            Application.Current.MainWindow = mw;

            if (mw.DataContext is MainWindowViewModel vm)
            {
                var currentLocale = System.Globalization.CultureInfo.CurrentUICulture?.Name;

                Log.Info("Current Culture is: " + currentLocale);

                // The current UI culture name is used as the locale only when it is one of the
                // ValidLocales values; any other name falls back to "_default".
                if (Resources.ValidLocales.Values.ToList().Contains(currentLocale))
                {
                    vm.AppSettings.Locale = currentLocale;
                }
                else
                {
                    vm.AppSettings.Locale = "_default";
                }
            }
            #endregion
            Log.Info("Registering for Display Changes...");
            #region Display
            // This is a static system event, so the handler is removed again in AppClosing, which
            // is registered just below.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += DisplayService.Instance.DisplaySettingsChanged;

            #endregion

            Application.Current.Exit += new ExitEventHandler(AppClosing);

            Log.Info("Reading in Default App Settings from Remote Config...");
            // Remote defaults are written into the current settings objects before the files are
            // read. If a saved app-settings file loads, the whole AppSettings object is replaced
            // below, and the remote values on the old object no longer apply.
            ProcessRemoteConfig(SettingsService.Instance.AppSettings);
            ProcessRemoteConfig(SettingsService.Instance.AppSettings.PortalSettings);

            Log.Info("Reading in Settings Files...");
            #region Load In Settings Files

            // The six files are read in parallel on thread-pool threads. WhenAll waits for all of
            // them, so reading Result afterwards does not block, and a failure in any read
            // surfaces from the await.
            var appSettingsTask = Task.Run(() => SerializerService.Instance.RetrieveAppSettings());
            var portalsTask = Task.Run(() => SerializerService.Instance.RetrievePortals());
            var settingsProfilesTask = Task.Run(() => SerializerService.Instance.RetrieveSettingsProfiles());
            var layoutsTask = Task.Run(() => SerializerService.Instance.RetrieveLayouts());
            var displaySetupsTask = Task.Run(() => SerializerService.Instance.RetrieveDisplaySetups());
            var licenseTask = Task.Run(() => SerializerService.Instance.RetrieveLicense());

            await Task.WhenAll(appSettingsTask, portalsTask, settingsProfilesTask, layoutsTask, displaySetupsTask, licenseTask);

            Log.Info("Settings loaded in!");

            var appSettings = appSettingsTask.Result;
            var portals = portalsTask.Result;
            var settingsProfiles = settingsProfilesTask.Result;
            var layouts = layoutsTask.Result;
            var displaySetups = displaySetupsTask.Result;
            var license = licenseTask.Result;

            // A null result means no saved app settings. On such a first run the dark theme is
            // chosen when the system uses one; otherwise the saved object replaces the in-memory
            // settings.
            if (appSettings != null)
            {
                SettingsService.Instance.AppSettings = appSettings;
                MainWindowViewModel.AppSettings.Theme = MainWindowViewModel.AppSettings.Theme;
            }
            else
            {
                if(Resources.IsSystemDarkTheme)
                {
                    MainWindowViewModel.AppSettings.Theme = Resources.Themes["Dark"];
                }
            }

            Log.Info("Creating Portals...");
            if (portals != null)
            {
                Log.Info($"{portals.Count} portals retrieved!");
                foreach (var portal in portals)
                {
                    // Restored portals are created hidden. Whether any exist decides below whether
                    // the main window stays hidden or is shown.
                    PortalService.Instance.CreatePortalWindow(portal, showAtStartup: false);
                }
            }

            Log.Info("Setting up SettingsProfiles...");
            if (settingsProfiles != null)
            {
                SettingsService.Instance.SettingsProfiles.AddRange(settingsProfiles);
            }

            Log.Info("Setting up Saved Layouts...");
            if (layouts != null)
            {
                LayoutService.Instance.Layouts.AddRange(layouts);
            }

            Log.Info("Setting up Saved Display Setups...");
            if (displaySetups != null)
            {
                // Saved display setups are wrapped in view models before joining the service's
                // list. A null result for any file leaves that service's list as it was.
                DisplayService.Instance.DisplaySetups.AddRange(displaySetups.Select(setup => new DisplaySetupViewModel(setup)));
            }
            #endregion

            #region Register Hotkeys
            Log.Info("Setting up global keyboard hooks...");
            // Low-level hooks receive keyboard and mouse input system-wide. They stay installed
            // until AppClosing disposes them.
            _keyboardHook = new GlobalEventHook(HookType.WH_KEYBOARD_LL);
            _keyboardHook.KeyboardPressed += OnKeyboardPressed;

            _mouseHook = new GlobalEventHook(HookType.WH_MOUSE_LL);
            // A desktop double-click toggles all portals only when the desktop is active, no
            // desktop icon is selected and the setting is on, so a double-click on a selected icon
            // does not toggle them.
            _mouseHook.MouseDblClick += (s, args) =>
            {
                //Handle Show/Hide
                if (WindowService.Instance.IsDesktopActive() && !WindowService.Instance.DesktopIconSelected() && SettingsService.Instance.AppSettings.DoubleClickDesktopToShowHideAllPortals.Value)
                {
                    ExecuteShowHideHotKey();
                }
            };
            #endregion
            // With any portal present, the main window is flagged hidden and is not shown; with
            // none, it is shown explicitly further down.
            if (PortalService.Instance.Portals.Count > 0)
            {
                if (mw.DataContext is MainWindowViewModel mvm)
                {
                    mvm.WindowHidden = true;
                }
            }
            Log.Info("Starting License Check...");
            #region License Check
            // A licence carried over from an old-format globalsettings.ptl is handled like a saved one.
            if (license == null && !String.IsNullOrWhiteSpace(SettingsService.Instance.License.LicenseKey))
            {
                license = SettingsService.Instance.License;
            }
            // The chosen licence becomes the service's licence and is written back through
            // SaveLicense, so a carried-over licence is stored the same way as a loaded one.
            if (license != null)
            {
                SettingsService.Instance.License = license;
                SerializerService.Instance.SaveLicense(license);
            }

            // The pages were bound before the files were read, so they are refreshed with the
            // loaded settings and licence.
            MainWindowViewModel.NotifyAll();

            // A saved licence without a key (deleted) is simply not licensed and is not checked.
            if (!String.IsNullOrWhiteSpace(license?.LicenseKey))
            {
                // The check is not awaited, and its continuation runs off the UI thread, so
                // clearing the licence and showing the error go through the dispatcher. Only
                // LICENSE_INVALID clears the key; any other response leaves the licence as loaded.
                var licenseCheckTask = LicenseService.Instance.CheckLicense(SettingsService.Instance.License.LicenseKey, false).ContinueWith(task =>
                {
                    Log.Info($"License Check Result: {task.Result}");

                    if (task.Result == LicenseCheckResponse.LICENSE_INVALID)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            SettingsService.Instance.License.LicenseKey = String.Empty;
                            SettingsService.Instance.License.IsLicensed = false;
                            MainWindowViewModel.NotifyAll();
                            MessageBoxService.Instance.ShowError(Portals.Properties.Resources.InvalidLicenseKey, Portals.Properties.Resources.InvalidLicenseKeyMessage);
                        });
                    }
                });
            }
            else
            {
                Log.Info("No license found, skipping license check;...");
            }
            #endregion
            Log.Info("Starting update check...");
            #region Update Check
            // RemindAt holds a tick count, and the update check runs once the current local time
            // reaches it; a RemindAt of 0, for example, always passes. The check runs in the
            // background and is not awaited.
            if (DateTime.Now.Ticks >= SettingsService.Instance.AppSettings.RemindAt.Value)
            {
                Task.Run(() =>
                {
                    UpdateService.Instance.CheckForUpdate(false, SettingsService.Instance.AppSettings.AutoUpdate.Value);
                });
            }
            #endregion
            foreach (var pvm in PortalService.Instance.Portals)
            {
                // Portals start minimised when their hover setting is on: the portal's own value
                // when it overrides the setting, the global one otherwise.
                if (pvm.PtlSettings.AutoExpandMinimizeOnHover)
                {
                    if (!pvm.PtlSettings.AutoExpandMinimizeOnHoverOverridden)
                    {
                        pvm.IsMinimized = true;
                    }
                    else
                    {
                        //Overidden to enabled, so enable it forcefully
                        if (pvm.PtlSettings.AutoExpandMinimizeOnHover)
                        {
                            pvm.IsMinimized = true;
                        }
                    }
                }
            }

            //If no portals, manually show the MainWindow
            if (PortalService.Instance.Portals.Count == 0)
            {
                mw.Show();
            }

            #region Process Args

            Log.Info("Processing Args");

            if(EntryPoint.Args != null)
            {
                bool success = true;           
                string portalPath = null;
                // A "NEW" argument makes a fresh folder under the default folder-picker folder;
                // any other argument must already be an existing folder path.
                if(EntryPoint.Args == "NEW")
                {
                    //New Portal Requested
                    var index = 0;
                    string folderName;
                    // Picks the first unused number starting at 1. If "New Portal (1)" and "New
                    // Portal (2)" exist, the loop stops at 3.
                    do
                    {
                        index += 1;
                        folderName = $"New Portal ({index})";
                    } while (Directory.Exists(SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value + "\\" + folderName));

                    //Create folder
                    try
                    {
                        // If creating the folder fails, an error is shown and success becomes
                        // false, so no portal is created.
                        Directory.CreateDirectory(SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value + "\\" + folderName);
                        portalPath = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value + "\\" + folderName;
                    }
                    catch (Exception e)
                    {
                        MessageBoxService.Instance.ShowError("An Error Occurred", $"Failed to create the requested Portal due to:\n{e.Message}");
                        success = false;
                    }
                }
                else
                {
                    //Check if folder exists
                    if (!Directory.Exists(EntryPoint.Args))
                    {
                        MessageBoxService.Instance.ShowError("An Error Occurred", $"Failed to create the requested Portal due to:\nThe path {EntryPoint.Args} does not exist");
                        success = false;
                    }
                    else
                    {
                        portalPath = EntryPoint.Args;
                    }
                }


                if(success)
                {
                    // On success, a new portal with a single tab on the chosen path is created and
                    // shown at once, unlike the hidden portals restored earlier.
                    PortalService.Instance.CreatePortalWindow(new Portal(new List<PortalTab>()
                    {
                        new PortalTab(portalPath)
                    }), true);
                }
            }


            #endregion

            #region Load Fonts

            // Font families are sorted by their first family name on a background thread and
            // stored in Resources. The continuation then raises a FontFamilies change so bindings
            // pick up the list. None of this is awaited, so OnComplete can run before the fonts
            // are ready.
            Task.Run(() =>
            {
                var families = Fonts.SystemFontFamilies.OrderBy(f => f.FamilyNames.First().Value).ToList();
                Resources.FontFamilies = families;
                return families;
            }).ContinueWith((Task<List<FontFamily>> t) => 
            {
                Log.Debug("Loaded: " + Resources.FontFamilies.Count + " font families!");
                MainWindowViewModel.NotifyPropertyChanged("FontFamilies");
            });
            #endregion

            Log.Info("Portals startup complete!");
            initTransaction.Finish();
            AppLoaded = true;

            // OnComplete is optional; when it is null, nothing is invoked.
            OnComplete?.Invoke();
        }
        /// <summary>
        /// With confirm false, the app restarts at once. With confirm true, it restarts only if
        /// ShowYesNo's yes callback has set confirmed by the time the check below runs.
        /// </summary>
        public void RestartApp(bool confirm = true)
        {
            var confirmed = true;
            if(confirm)
            {
                confirmed = false;
                MessageBoxService.Instance.ShowYesNo(Portals.Properties.Resources.AreYouSure, Portals.Properties.Resources.RestartApplicationMessage, () =>
                {
                    confirmed = true;
                });
            }

            if(confirmed)
            {
                // Restart starts a new instance of the process; Shutdown then ends this WPF
                // application.
                System.Windows.Forms.Application.Restart();
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Updates keysDown on every key event, then tests the show/hide shortcut before the peek
        /// shortcut. Both tests run on every event, key-up included, against the set of keys held
        /// after the update.
        /// </summary>
        private void OnKeyboardPressed(object sender, GlobalKeyboardHookEventArgs e)
        {
            //Capture Keys Down
            if (e.KeyboardState == GlobalEventHook.KeyboardState.KeyDown || e.KeyboardState == GlobalEventHook.KeyboardState.SysKeyDown)
            {
                keysDown.Add(e.KeyboardData.VirtualCode);
            }
            else if (e.KeyboardState == GlobalEventHook.KeyboardState.KeyUp || e.KeyboardState == GlobalEventHook.KeyboardState.SysKeyUp)
            {
                keysDown.Remove(e.KeyboardData.VirtualCode);
            }

            if (SettingsService.Instance.AppSettings.ShowHideAllHotkeyEnabled.Value)
            {
                //Check show/hide keys
                if (CheckKeyMatches(keysDown.ToList(), SettingsService.Instance.AppSettings.ShowHideAllKeyboardShortcut.Value))
                {
                    // Show/hide fires only while the desktop or a portal window is active, or
                    // while no active window name is available. It then returns, so the peek
                    // shortcut is not tested for the same event.
                    if ((WindowService.Instance.IsDesktopActive() || WindowService.Instance.IsPortalWindowActive()) || WindowService.Instance.GetActiveWindowName() == null)
                    {
                        ExecuteShowHideHotKey();
                        return;
                    }
                }
            }

            if(SettingsService.Instance.AppSettings.PeekEnabled.Value)
            {
                if (CheckKeyMatches(keysDown.ToList(), SettingsService.Instance.AppSettings.PeekKeyboardShortcut.Value))
                {
                    // Peek is a toggle. Turning it on lifts keep-on-bottom and makes every portal
                    // topmost. Turning it off restores keep-on-bottom, clears topmost and pushes
                    // each portal back to the bottom.
                    if (PortalService.Instance.PeekActive)
                    {
                        //re enable keeponbottom
                        WindowService.Instance.SetKeepOnBottom(true);

                        foreach (var portal in PortalService.Instance.Portals)
                        {
                            portal.ThisWindow.Topmost = false;
                            WindowService.Instance.MoveToBottom(portal.ThisWindow);
                        }
                        PortalService.Instance.PeekActive = false;
                    }
                    else
                    {
                        //TEMPORAIRLY disable keeponbottom as this breaks the peek functionality
                        WindowService.Instance.SetKeepOnBottom(false);

                        foreach (var portal in PortalService.Instance.Portals)
                        {
                            portal.ThisWindow.Topmost = true;
                        }
                        PortalService.Instance.PeekActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on application exit. Removing the static display handler and disposing both hooks
        /// releases the system-wide registrations; the null checks cover an exit that happens
        /// before the hooks were created.
        /// </summary>
        private void AppClosing(object sender, ExitEventArgs e)
        {
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= DisplayService.Instance.DisplaySettingsChanged;
            _mouseHook?.Dispose();
            _keyboardHook?.Dispose();
        }

        /// <summary>
        /// Decides from the service's HotKeyHideActive flag: while it is set, all portals are
        /// shown; otherwise all are hidden.
        /// </summary>
        private void ExecuteShowHideHotKey()
        {
            if (PortalService.Instance.HotKeyHideActive)
            {
                PortalService.Instance.ShowAllPortals();
            }
            else
            {
                PortalService.Instance.HideAllPortals();
            }
        }

        /// <summary>
        /// Counts the held keys found in the shortcut and reports a match when that count equals
        /// the shortcut's length. Shift and Ctrl match either side, so a shortcut stored as
        /// LControlKey+X matches a held RControlKey+X, giving 2 of 2. Held keys outside the
        /// shortcut are not counted and do not block a match. Each held Shift or Ctrl counts
        /// separately, so holding both Shift keys adds two. An empty shortcut gives 0 == 0 and
        /// always matches.
        /// </summary>
        private bool CheckKeyMatches(List<int> keysDown, List<int> keysToCheckAgainst)
        {
            var matchCount = 0;
            foreach (var key in keysDown)
            {
                //Left and right Shift
                if (key == (int)Keys.LShiftKey || key == (int)Keys.RShiftKey)
                {
                    if (keysToCheckAgainst.Contains((int)Keys.LShiftKey) || keysToCheckAgainst.Contains((int)Keys.RShiftKey))
                    {
                        matchCount += 1;
                    }
                }
                //Left and right Ctrl
                else if (key == (int)Keys.LControlKey || key == (int)Keys.RControlKey)
                {
                    if (keysToCheckAgainst.Contains((int)Keys.LControlKey) || keysToCheckAgainst.Contains((int)Keys.RControlKey))
                    {
                        matchCount += 1;
                    }
                }
                else
                {
                    if (keysToCheckAgainst.Contains(key))
                    {
                        matchCount += 1;
                    }
                }
            }

            return matchCount == keysToCheckAgainst.Count;
        }

        /// <summary>
        /// Walks the public properties of the compile-time type T, not the runtime type. For each
        /// property whose value is a Setting, it looks up the remote value by that setting's
        /// Identifier. Settings of types other than string, bool, int, double and long are left
        /// untouched.
        /// </summary>
        private void ProcessRemoteConfig<T>(T settings)
        {
            var properties = typeof(T).GetProperties();
            foreach(var property in properties)
            {
                var val = property.GetValue(settings, null);
                if(val is Setting setting)
                {
                    var rcValue = RemoteConfigService.Instance.GetValue(setting.Identifier);
                    if (rcValue != null)
                    {
                        // Strings are taken as they are. The numeric and bool settings below are
                        // parsed with TryParse and stay unchanged when parsing fails: "true" sets
                        // a bool setting, but "yes" does not.
                        if (setting is Setting<string> stringSetting)
                        {
                            stringSetting.Value = rcValue;
                            Log.Info($"Setting {property.Name} ({setting.Identifier}) to {rcValue}");
                        }
                        else if (setting is Setting<bool> boolSetting)
                        {
                            if (Boolean.TryParse(rcValue, out var boolResult))
                            {
                                Log.Info($"Setting {property.Name} ({setting.Identifier}) to {boolResult}");
                                boolSetting.Value = boolResult;
                            }
                        }
                        else if (setting is Setting<int> intSetting)
                        {
                            if (Int32.TryParse(rcValue, out var intResult))
                            {
                                Log.Info($"Setting {property.Name} ({setting.Identifier}) to {intResult}");
                                intSetting.Value = intResult;
                            }
                        }
                        else if (setting is Setting<double> doubleSetting)
                        {
                            // Double.TryParse uses the current culture here, so the remote value's
                            // decimal separator must suit that culture.
                            if (Double.TryParse(rcValue, out var doubleResult))
                            {
                                Log.Info($"Setting {property.Name} ({setting.Identifier}) to {doubleResult}");
                                doubleSetting.Value = doubleResult;
                            }
                        }
                        else if (setting is Setting<long> longSetting)
                        {
                            if (long.TryParse(rcValue, out var longResult))
                            {
                                Log.Info($"Setting {property.Name} ({setting.Identifier}) to {longResult}");
                                longSetting.Value = longResult;
                            }
                        }
                    }
                    else
                    {
                        // A key missing from remote config leaves the setting at its current value
                        // and is only logged at verbose level.
                        Log.Verbose("Value null for identifier: " + setting.Identifier);
                    }
                }
                
            }
        }
    }
}
