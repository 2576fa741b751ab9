/*
 * Starts the desktop app and routes commands sent to it from later launches. Main logs startup,
 * honours a telemetry opt-out file, scans the registry for URL protocol handlers in the
 * background, and sets the log level, theme and locale. It then builds the WPF app and attaches
 * Sentry and the crash handlers, which must come after the app exists because they use it and
 * Application.Current. A second launch writes its arguments to a shared file, signals a named
 * event and shuts down. The first launch's listener thread then reads that file and passes the
 * arguments to ProcessArgs. Unhandled exceptions end in LogUnhandledException, which writes a
 * crash log, notifies the user once and shuts the app down.
 */
using AutoUpdaterDotNET;
using CommandLine;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Portals
{
    internal class EntryPoint
    {
        /// <summary>
        /// Created in Main before the exception handlers and the instance check, because both use
        /// it directly or through Application.Current.
        /// </summary>
        private static Portals2.App _app = null;
        /// <summary>
        /// Named system event shared by every launch in the session; whichever launch creates it
        /// first is the instance that keeps running.
        /// </summary>
        private const string UniqueEventName = "SoldeRa.Portals.EventWaitHandle";
        /// <summary>
        /// Held for the whole process so the listener thread keeps waiting on the same handle.
        /// </summary>
        private static EventWaitHandle eventWaitHandle;

        /// <summary>
        /// Set only by the first instance, and only to its first command line argument; Main never
        /// passes it to ProcessArgs.
        /// </summary>
        public static string Args = null;
        /// <summary>
        /// The file holds one locale name, trimmed when read; the value "_default" in any case
        /// means the system UI culture.
        /// </summary>
        public static string localeFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Portals\locale.ptl";
        /// <summary>
        /// Read and set only inside the dispatcher call in LogUnhandledException, so several
        /// crashing exceptions produce a single notification.
        /// </summary>
        private static bool crashNotified = false;
        // Kept in fields so that LogUnhandledException can unsubscribe the same delegates.
        private static readonly UnhandledExceptionEventHandler appDomainExceptionHandler = (s, e) => LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");
        private static readonly DispatcherUnhandledExceptionEventHandler dispatcherExceptionHandler = (s, e) =>
        {
            // Marking the exception handled stops WPF's default crash so that
            // LogUnhandledException controls the notification and shutdown.
            LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
            e.Handled = true;
        };
        private static readonly EventHandler<UnobservedTaskExceptionEventArgs> taskExceptionHandler = (s, e) =>
        {
            // SetObserved stops the runtime from treating the task exception as unobserved once it
            // has been logged.
            LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
            e.SetObserved();
        };
        /// <summary>
        /// Hand-off file between launches: a later launch writes one argument per line, and the
        /// first instance reads it and deletes it.
        /// </summary>
        private static string argsFileLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Portals\tmp.args";

        [STAThread]
        public static void Main(string[] args)
        {
            Log.Info("Portals Launched...");

            try
            {
                // Any failure while checking for the opt-out file is swallowed, which leaves
                // telemetry at its current setting.
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Portals\\.disableTelemetry"))
                {
                    Log.Info("Found .disableTelemetry file, so disabling telemetry...");
                    TelemetryService.Instance.TelemetryEnabled = false;
                }
            }
            catch { }

            // Called after the opt-out check so that a .disableTelemetry file has already turned
            // telemetry off.
            TelemetryService.Instance.SendPostHogEventAsync();

            Log.Info("Retrieving URL Protocols from registry...");
            // Runs in the background; Main does not wait for it, so Resources.URLProtocols changes
            // only once the whole scan ends, and code reading it earlier sees the previous value.
            Task.Run(() =>
            {
                Dictionary<string, string> protocols = new Dictionary<string, string>();

                try
                {
                    RegistryKey root = Registry.ClassesRoot;
                    string[] subKeyNames = root.GetSubKeyNames();
                    foreach (string subKeyName in subKeyNames)
                    {
                        using RegistryKey subkey = root.OpenSubKey(subKeyName);
                        if (subkey != null)
                        {
                            // A class key that has a "URL Protocol" value registers a protocol
                            // handler; its shell\open\command default value names the program that
                            // opens it.
                            var value = subkey.GetValue("URL Protocol");
                            if (value != null)
                            {
                                using var shell = subkey.OpenSubKey("shell");
                                if (shell != null)
                                {
                                    using var open = shell.OpenSubKey("open");
                                    if (open != null)
                                    {
                                        using var command = open.OpenSubKey("command");
                                        if (command != null)
                                        {
                                            var exePath = command.GetValue("");
                                            if (exePath != null)
                                            {
                                                if (exePath.ToString().ToLower().Contains(".exe"))
                                                {
                                                    // Example: a command of "C:\Apps\Foo.exe" "%1" is
                                                    // lowercased and split on ".exe", giving
                                                    // "c:\apps\foo and "%1". The first piece, with its
                                                    // quotes removed and ".exe" added back, becomes
                                                    // c:\apps\foo.exe, so stored paths are lowercase.
                                                    string[] pieces = exePath.ToString().ToLower().Split(new string[] { ".exe" }, StringSplitOptions.None);
                                                    if (pieces.Length > 0)
                                                    {
                                                        string path = pieces[0].Replace("\"", "") + ".exe";
                                                        protocols.Add(subKeyName, path);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the scan, but the handlers found before it are still
                    // published below.
                    Log.Error("Failed to collect URL Protocols!\n" + ex.Message + "\n\n" + ex.StackTrace);
                }

                Resources.URLProtocols = protocols;
            });


            Log.Info("Retrieving log level...");
            Log.Level = SerializerService.Instance.RetrieveLogLevel();
            // Writing the level back creates the settings file when it did not exist yet.
            SerializerService.Instance.SaveLogLevel(Log.Level); // If file didnt exist, saves new one

            Thread.CurrentThread.Name = "UI Thread";

            Log.Info(string.Format("Got {0} args on startup", args.Length));
            Log.Info("Command line args=" + string.Join(",", args));

            Log.Info("RELEASE");

            // Check for dark or light theme
            Log.Info("Checking app theme...");
            try
            {
                // If the key or value is missing, the null access throws and the catch below logs
                // it, leaving the light theme in place.
                using var key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", true);
                var value = key.GetValue("AppsUseLightTheme");
                if (int.TryParse(value.ToString(), out var appsUseLightTheme))
                {
                    Log.Debug("AppsUseLightTheme is -> " + appsUseLightTheme);
                    // Zero means apps should use dark mode; any other number keeps the default
                    // light look and leaves IsSystemDarkTheme unchanged.
                    if (appsUseLightTheme == 0)
                    {
                        Win32.PInvoke.UXTheme.SetPreferredAppMode(Win32.PInvoke.UXTheme.PreferredAppMode.ForceDark);
                        Resources.IsSystemDarkTheme = true;
                    }
                }
                else
                {
                    Log.Error("Failed to get darkmode value...");
                }
            }
            catch(Exception e)
            {
                Log.Error("Failed to get darkmode value (2): " + e.Message + "\n\n" + e.StackTrace);
            }

            // Check locale
            Log.Info("Checking system locale...");
            // The system UI culture is the default; a readable locale file below overrides it.
            CultureInfo cultureInfo = CultureInfo.CurrentUICulture;
            string name = cultureInfo != null ? cultureInfo.Name : null;
            Log.Info("System locale is: " + name);

            // Check if a locale file exists. If it does, use the locale therein.
            Log.Info("Checking for locale file...");
            if (File.Exists(localeFilePath))
            {
                try
                {
                    Log.Info("Locale file found, reading it...");
                    // If reading fails, name keeps the system culture name from above.
                    name = File.ReadAllText(localeFilePath).Trim();
                    Log.Info("Got: " + name);
                    if (name.ToLower().Equals("_default"))
                    {
                        Log.Debug("Locale is default, setting to: " + cultureInfo.Name);
                        name = cultureInfo.Name;
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Failed to get locale from file.\n\n " + e.Message + "\n\n" + e.StackTrace);
                }
            }

            // Apply selected locale
            if (Resources.ValidLocales.Values.ToList().Contains(name))
            {
                Log.Info("Setting locale to: " + name);
                // The default thread cultures apply to the UI thread and to threads started later,
                // including the background work above.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(name);
                CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(name);
            }

            // Constructing the App sets Application.Current, which the instance check and the
            // crash handler use for Shutdown and Dispatcher.
            _app = new Portals2.App();
            _app.Exit += (s, e) => { Log.Info("App exiting..."); };

            // Both run before the instance check and InitializeComponent, so failures in those
            // steps are reported and logged.
            SetupAnalytics();
            SetupExceptionHandling();

            Log.Info("Checking for other instances...");
            CheckForOtherInstances(args);

            Log.Info("Initializing app...");
            _app.InitializeComponent();

            Log.Info("Running app...");
            _app.Run();
        }

        private static void SetupAnalytics()
        {
            Log.Info("Setting up analytics...");
            try
            {
                // Global mode keeps one Sentry scope for the whole process; traces are sampled at
                // 0.25, about one in four, and the release is the assembly version.
                Sentry.SentrySdk.Init(options =>
                {
                    options.Dsn = "<SENTRY_DSN>";
                    options.AutoSessionTracking = true;
                    options.Release = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    options.Environment = "prod";
                    options.TracesSampleRate = 0.25;
                    options.IsGlobalModeEnabled = true;
                });
            }
            catch (Exception e)
            {
                Log.Error("Failed to start analytics: " + e.Message + "\n\n" + e.StackTrace);
            }
        }
        private static void CheckForOtherInstances(string[] args)
        {
            Log.Info("Checking for other instances already running...");
            bool firstInstance;
            // Auto-reset and not yet signalled; firstInstance is true only when this call created
            // the named event, not when it opened an existing one.
            eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, UniqueEventName, out firstInstance);

            if (firstInstance)
            {
                Log.Info("No other instances running...");
                // Listener for later launches: each Set from another launch releases one WaitOne,
                // and the auto-reset event then closes again for the next one.
                Thread thread = new Thread(() =>
                {
                    while (eventWaitHandle.WaitOne())
                    {
                        Log.Info("Detected 2nd instance attempting to start, getting args...");
                        bool showRunning = false;
                        string[] passedArgs = Array.Empty<string>();
                        // Three cases: an args file with lines is processed and then deleted; an
                        // empty file, or no file, just brings up the running app.
                        if (File.Exists(argsFileLocation))
                        {
                            try
                            {
                                passedArgs = File.ReadAllLines(argsFileLocation);
                            }
                            catch (Exception ex) 
                            {
                                Log.Error("Failed to read args from 2nd instance.\n" + ex.Message + "\n" + ex.StackTrace);
                            }

                            Log.Info("Args are: " + passedArgs);
                            if (passedArgs.Length > 0)
                            {
                                try
                                {
                                    ProcessArgs(passedArgs);
                                }
                                catch (Exception e)
                                {
                                    Log.Error("Failed to process args...\n" + e.Message + "\n" + e.StackTrace);
                                }
                                finally
                                {
                                    // Deleting in a finally block keeps the same arguments from
                                    // being replayed on the next signal, even when processing
                                    // throws.
                                    try
                                    {
                                        File.Delete(argsFileLocation);
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                showRunning = true;
                            }
                        }
                        else
                        {
                            Log.Info("No args file found.");
                            showRunning = true;
                        }

                        if (showRunning)
                        {
                            // The main window is shown through the UI dispatcher because this code
                            // runs on the listener thread.
                            try
                            {
                                // If this throws an error, we cant reference
                                // the current app, meaning another instance started
                                // so show a toast and continue loop
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    Application.Current.MainWindow?.Show();
                                });
                            }
                            catch
                            {
                                // Fallback when the window cannot be reached: a toast
                                // notification, and if that fails too, a message box.
                                try
                                {
                                    new ToastContentBuilder()
                                    .AddText("Portals is already running!")
                                    .SetToastScenario(ToastScenario.Default)
                                    .Show();
                                    showRunning = false;
                                }
                                catch
                                {
                                    MessageBox.Show("Portals is already running!", "Oops!", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    showRunning = false;
                                }
                            }
                        }
                    }
                });
                // A background thread does not keep the process alive after the app shuts down.
                thread.IsBackground = true;
                thread.Start();
                // The first instance does not process its own arguments here; only the first one
                // is saved in Args.
                if(args.Length > 0)
                {
                    Log.Debug("Saving args...");
                    Args = args[0]; // We only process 1 arg here
                }
            }
            else
            {
                // Later launch: its arguments go to the shared file before the event is signalled,
                // so the first instance finds them when it wakes.
                if (args.Length > 0)
                {
                    Log.Info("Writing args:\n  " + string.Join(",", args) + "\n  to file:\n  " + argsFileLocation);
                    try
                    {
                        File.WriteAllLines(argsFileLocation, args);
                    }
                    catch(Exception ex)
                    {
                        // A failed write is only logged; the event is still signalled, so the
                        // first instance shows its window, or reads whatever args file already
                        // exists.
                        Log.Error("Failed to write args from 2nd instance.\n" + ex.Message + "\n" + ex.StackTrace);
                    }
                }
                
                // Signalling comes before Shutdown so the running instance is notified before this
                // process ends.
                eventWaitHandle.Set();
                Log.Info("2nd instance started, terminating duplicate instance...");
                Application.Current.Shutdown();
            }
        }

        private static void SetupExceptionHandling()
        {
            Log.Info("Setting up exception handling...");
            AppDomain.CurrentDomain.UnhandledException += appDomainExceptionHandler;
            _app.DispatcherUnhandledException += dispatcherExceptionHandler;
            TaskScheduler.UnobservedTaskException += taskExceptionHandler;
        }

        /// <summary>
        /// Runs on the listener thread, so window and settings changes are invoked on the UI
        /// dispatcher. A single argument is first rewritten into option form: "NEW" becomes -a 1
        /// -c, and an existing directory D becomes -a 1 -p D.
        /// </summary>
        private static void ProcessArgs(string[] args)
        {
            // Try to auto-detect path/name in args
            if (args.Length == 1) 
            {
                if (args[0] == "NEW")
                {
                    args = ["-a", "1", "-c"];
                }
                else
                {
                    // Any other single argument that is not an existing directory is ignored
                    // without a log entry.
                    if (!Utils.Utils.IsDirectoryPathValidAndExists(args[0]))
                        return;

                    args = ["-a", "1", "-p", args[0]];
                }
            }

            // With the CommandLine library, WithParsed runs only when parsing succeeds, so bad
            // options do nothing here.
            CommandLine.Parser.Default.ParseArguments<CommandLineOptions>(args).WithParsed(options =>
            {
                if (options.Action == CommandLineAction.NONE)
                {
                    Log.Info("No Action given.");
                }
                else if (options.Action == CommandLineAction.NEW_PORTAL)
                {
                    string path = null;
                    bool createNew = false;
                    // With an explicit path, the folder is used as given; it must already exist
                    // unless -CreateFolderIfNotExist was passed.
                    if (!String.IsNullOrWhiteSpace(options.Path))
                    {
                        // A relative or invalid path is refused; a valid absolute path that does
                        // not exist yet goes on to the Directory.Exists branch below.
                        if (!Path.IsPathRooted(options.Path) || options.Path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
                            return;

                        if (!Directory.Exists(options.Path))
                        {
                            if (options.CreateFolderIfNotExist)
                            {
                                createNew = true;
                            }
                            else
                            {
                                Log.Info("Could not find the folder name given. Use -CreateFolderIfNotExist to have it created.");
                                return;
                            }
                        }
                        path = options.Path;

                    }
                    else
                    {
                        // Without a path, a new folder name is generated from "New Folder" inside
                        // the default folder-picker folder, and the folder is always created.
                        if (options.CreateFolderIfNotExist)
                        {
                            path = Utils.Utils.GenerateFolderName("New Folder", SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value);
                            createNew = true;
                        }
                        else
                        {
                            Log.Info("No folder name given, and -CreateFolderIfNotExist was not given.");
                            return;
                        }
                    }

                    if (createNew)
                    {
                        // A failure to create the folder is logged at info level and no portal is
                        // opened.
                        try
                        {
                            Directory.CreateDirectory(path);
                        }
                        catch(Exception ex)
                        {
                            Log.Info(ex.ToString());
                            return;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        // Invoke blocks the listener thread until the portal window has been
                        // created on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            PortalService.Instance.CreatePortalWindow(new Portal(new List<PortalTab>() { new PortalTab(path) }, options.X, options.Y, options.Width, options.Height), true);
                        });
                    }
                }
                else if (options.Action == CommandLineAction.APPLY_LAYOUT)
                {
                    if (string.IsNullOrWhiteSpace(options.Name))
                    {
                        Log.Info("You must provide the name.");
                    }
                    else
                    {
                        // Names must match exactly, case-sensitive and culture-invariant, and
                        // exactly one layout must match; none, or duplicates, are logged as
                        // errors.
                        var layouts = LayoutService.Instance.Layouts.Where(l => string.Equals(l.Name, options.Name, StringComparison.InvariantCulture)).ToList();
                        if(layouts.Count == 1)
                        {
                            // Unlike the settings profile below, the layout is applied directly on
                            // the listener thread, not through the dispatcher.
                            LayoutService.Instance.ApplyLayout(layouts.First(), false);
                        }
                        else
                        {
                            Log.Error("Couldnt find 1 unique layout with name: " + options.Name);
                        }
                    }
                }
                else if (options.Action == CommandLineAction.APPLY_SETTINGS_PROFILE)
                {
                    if (string.IsNullOrWhiteSpace(options.Name))
                    {
                        Log.Info("You must provide the name.");
                    }
                    else
                    {
                        // Same exact-name, exactly-one rule as layouts; the profile is then
                        // applied on the UI thread.
                        var profiles = SettingsService.Instance.SettingsProfiles.Where(p => string.Equals(p.Name, options.Name, StringComparison.InvariantCulture)).ToList();
                        if (profiles.Count == 1)
                        {
                            Application.Current.Dispatcher.Invoke(() => SettingsService.Instance.ApplySettingsProfile(profiles.First(), false));
                        }
                        else
                        {
                            Log.Error("Couldnt find 1 unique profile with name: " + options.Name);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Shared sink for all three exception events. It reports to Sentry, writes a crash report,
        /// detaches the handlers, notifies the user once and shuts the app down.
        /// </summary>
        private static void LogUnhandledException(Exception exception, string source)
        {
            Sentry.SentrySdk.CaptureException(exception);

            Log.Error("Caught Exception: " + exception.Source + "\n\n" + exception.Message + "\n\n" + exception.StackTrace);
            // Minute-level timestamp, eight date digits, an underscore and four time digits, so
            // crashes within the same minute append to the same file.
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmm");

            string crashLogFileName = "portals-crashlog-" + timestamp + ".log";

            string appdataLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string crashLogDir = appdataLoc + "\\Portals\\crashlogs\\";

            string version = "Unknown";
            string connected = "no";
            // Connectivity test: if opening a web stream succeeds, the report says "yes"; any
            // failure leaves "no". This blocks the crashing thread until the request finishes or
            // fails.
            try
            {
                var webClient = new System.Net.WebClient();    // test connection
                using (var stream = webClient.OpenRead("http://www.google.com"))
                {
                }
                connected = "yes";
            }
            catch { }
            try
            {
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch { }
            bool crashLogWritten = false;
            string crashReport = "Version: " + version + "\n" +
                "Event Source: " + source + "\n" +
                "Internet Connected: " + connected + "\n\n" +
                "Exception Source: " + exception.Source + "\n\n" +
                "Message:\n" + exception.Message + "\n\n" +
                "StackTrace:\n" + exception.StackTrace + "\n\n" +
                "TargetSite:\n" + exception.TargetSite?.ToString() + "\n\n";
            try
            {
                // The directory is created first because AppendAllText does not create missing
                // folders.
                Directory.CreateDirectory(crashLogDir);
                File.AppendAllText(crashLogDir + crashLogFileName, crashReport);
                crashLogWritten = true;
            }
            catch { }
            finally
            {
                try
                {
                    // Unsubscribing the same stored delegates stops further exceptions during
                    // shutdown from re-entering this method.
                    AppDomain.CurrentDomain.UnhandledException -= appDomainExceptionHandler;
                    _app.DispatcherUnhandledException -= dispatcherExceptionHandler;
                    TaskScheduler.UnobservedTaskException -= taskExceptionHandler;
                }
                catch { }

                // The notification check runs on the UI thread, so callers from other threads are
                // serialised there; Shutdown is requested on every call, but only the first call
                // notifies.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!crashNotified)
                    {
                        crashNotified = true;
                        // The message names the crash log path whether or not the write succeeded,
                        // with wording chosen by crashLogWritten.
                        string crashLogText = (crashLogWritten ? "A crashlog has been created at:\n" : "A crashlog could not be written to:\n") + crashLogDir + crashLogFileName;
                        try
                        {
                            new ToastContentBuilder()
                            .AddText("Portals ran into an unexpected error and crashed.")
                            .AddText(crashLogText)
                            .SetToastScenario(ToastScenario.Alarm)
                            .Show();
                        }
                        catch
                        {
                            MessageBox.Show("Portals ran into an unexpected error and crashed.\n\n" + crashLogText, "Crash", MessageBoxButton.OK, MessageBoxImage.Error);

                        }
                    }
                    _app.Shutdown();
                });
            }
        }
    }
}
