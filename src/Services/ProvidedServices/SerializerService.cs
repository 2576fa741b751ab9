/*
 * Saves and loads the app's data as XML files under a Portals folder in local application data,
 * one file per kind of data, and zips that folder for export and import. Each Save method goes
 * through Serialize, which writes a .tmp file under a per-path semaphore and then swaps it into
 * place. Each Retrieve method checks that its file exists and calls Retrieve<T>, which logs
 * failures and returns default. Loading portals and app settings falls back to older types when
 * the new-format read comes back null or incomplete. XmlSerializer instances are cached per type
 * and shared by all calls.
 */
using Portals.Model;
using PortalsMVVM;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;

namespace Portals.Services.ProvidedServices
{
    public sealed class SerializerService
    {
        private static readonly Lazy<SerializerService> lazy = new Lazy<SerializerService>(() => new SerializerService());

        public static SerializerService Instance { get { return lazy.Value; } }
        /// <summary>
        /// One XmlSerializer per type is built on first use and then reused; GetOrAdd lets
        /// concurrent callers share the cache.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, XmlSerializer> _serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        static XmlSerializer GetSerializer<T>() => _serializers.GetOrAdd(typeof(T), t => new XmlSerializer(t));

        /// <summary>
        /// Ends with a backslash so file names can be appended directly.
        /// </summary>
        private readonly string SAVE_DIR = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Portals\";
        private readonly string LICENSE_FILENAME = "license.ptl";
        private readonly string PORTALS_FILENAME = "portals.ptl";
        private readonly string APPSETTINGS_FILENAME = "globalsettings.ptl";
        private readonly string DISPLAYSETUPS_FILENAME = "displaysetups.ptl";
        private readonly string LAYOUTS_FILENAME = "layouts.ptl";
        private readonly string LOGLEVEL_FILENAME = "loglevel.ptl";
        private readonly string SETTINGSPROFILE_FILENAME = "settingsprofiles.ptl";
        /// <summary>
        /// One semaphore per target path, created on its first write. Two saves to the same file
        /// therefore run one after another, while saves to different files can overlap. Entries are
        /// not removed.
        /// </summary>
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _writeLocks = new ConcurrentDictionary<string, SemaphoreSlim>();

        private SerializerService()
        {
        }
    
        /// <summary>
        /// Clones by an XML round trip through memory, so only what XmlSerializer writes (public
        /// read/write fields and properties) reaches the copy, and T must be XML-serializable.
        /// </summary>
        public T DeepCopy<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var xSer = GetSerializer<T>();
                xSer.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                return (T)xSer.Deserialize(ms);
            }
        }
        
        /// <summary>
        /// Returns false for a null obj or after any exception, which is logged, and true once the
        /// new file is in place. It creates the folder, takes the path's lock, writes the whole
        /// object to path.tmp and flushes it to disk, then swaps the result over path. A failure
        /// mid-write therefore leaves the previous main file untouched.
        /// </summary>
        bool Serialize<T>(T obj, string path)
        {
            if (obj == null) return false;

            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var gate = _writeLocks.GetOrAdd(path, _ => new SemaphoreSlim(1, 1));
            // Wait blocks the calling thread; the finally block releases the lock on every exit,
            // including exceptions.
            gate.Wait();
            try
            {
                string tmpPath = path + ".tmp";

                // If something bad happens, we'd rather end up with ONLY the tmp file on disk
                // than ONLY a bad main file.
                if (File.Exists(tmpPath))
                {
                    try { File.Delete(tmpPath); }
                    catch (Exception ex) { Static.Log.Warning($"Failed to clear temp file before serializing {typeof(T)} to {path}: {ex.Message}"); }
                }

                // FileShare.None keeps other handles off the temp file while it is being written.
                using (var fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var sw = new StreamWriter(fs))
                {
                    var ser = GetSerializer<T>();
                    ser.Serialize(sw, obj);
                    sw.Flush();
                    // Flush(true) asks the OS to write buffered data to the disk, so the file
                    // being swapped in is complete.
                    fs.Flush(true);
                }

                // File.Replace needs an existing destination and File.Move fails when one exists,
                // hence the branch; no backup copy is kept.
                if (File.Exists(path))
                    File.Replace(tmpPath, path, destinationBackupFileName: null, ignoreMetadataErrors: true);
                else
                    File.Move(tmpPath, path);
                
                return true;
            }
            catch (Exception ex) 
            { 
                Static.Log.Error($"Failed to serialize object of type: {typeof(T)}\n\n{ex.Message}\n\n{ex.StackTrace}");
                // Removes a partial temp file. If this cleanup fails it is logged, and the method
                // still returns false.
                try
                {
                    var tmpPath = path + ".tmp";
                    if (File.Exists(tmpPath))
                    {
                        File.Delete(tmpPath);
                        Static.Log.Warning($"Cleaned up temp file after failed serialize: {tmpPath}");
                    }
                }
                catch (Exception cleanupEx)
                {
                    Static.Log.Error($"Failed to clean temp file after failed serialize: {path}.tmp\n\n{cleanupEx.Message}\n\n{cleanupEx.StackTrace}");
                }
                return false; 
            }
            finally
            {
                gate.Release();
            }
        }

        /// <summary>
        /// A missing file or any read or parse error gives default(T): null for lists and classes,
        /// the zero value for an enum. Callers therefore cannot tell a missing file from a corrupt
        /// one.
        /// </summary>
        T Retrieve<T>(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        XmlSerializer serializer = GetSerializer<T>();
                        T result = (T)serializer.Deserialize(reader);
                        reader.Close();
                        reader.Dispose();
                        return result;
                    }
                }
                catch (Exception ex) { Static.Log.Error($"Failed to de-serialize object of type: {typeof(T)}\n\n{ex.Message}\n\n{ex.StackTrace}"); return default; }
            }
            return default;
        }

        public void SaveSettingsProfiles(List<SettingsProfile> profiles)
        {
            Serialize(profiles, SAVE_DIR + SETTINGSPROFILE_FILENAME);
        }

        /// <summary>
        /// Returns an empty list when the file is absent; a file that fails to parse still yields
        /// null from Retrieve.
        /// </summary>
        public List<SettingsProfile> RetrieveSettingsProfiles()
        {
            if (!File.Exists(SAVE_DIR + SETTINGSPROFILE_FILENAME))
            {
                return new List<SettingsProfile>();
            }
            return Retrieve<List<SettingsProfile>>(SAVE_DIR + SETTINGSPROFILE_FILENAME);
        }

        public void SaveDisplaySetups(List<DisplaySetup> setups)
        {
            Serialize(setups, SAVE_DIR + DISPLAYSETUPS_FILENAME);
        }

        public List<DisplaySetup> RetrieveDisplaySetups()
        {
            if (!File.Exists(SAVE_DIR + DISPLAYSETUPS_FILENAME))
            {
                return new List<DisplaySetup>();
            }
            return Retrieve<List<DisplaySetup>>(SAVE_DIR + DISPLAYSETUPS_FILENAME);
        }

        public void SaveLayouts(List<Layout> layouts)
        {
            Serialize(layouts, SAVE_DIR + LAYOUTS_FILENAME);
        }

        /// <summary>
        /// Returns an empty list when the file is missing. A file that fails to parse yields null
        /// from Retrieve, and that null is returned as it is.
        /// </summary>
        public List<Layout> RetrieveLayouts()
        {
            try
            {
                if (File.Exists(SAVE_DIR + LAYOUTS_FILENAME))
                {
                    return Retrieve<List<Layout>>(SAVE_DIR + LAYOUTS_FILENAME);
                }
            }
            catch { }
            return new List<Layout>();
        }

        public void SaveLicense(License license)
        {
            Serialize(license, SAVE_DIR + LICENSE_FILENAME);
        }

        /// <summary>
        /// Null means either no licence file or one that could not be read.
        /// </summary>
        public License RetrieveLicense()
        {
            if (File.Exists(SAVE_DIR + LICENSE_FILENAME))
            {
                try
                {
                    return Retrieve<License>(SAVE_DIR + LICENSE_FILENAME);
                }
                catch { }
            }
            return null;
        }

        public void SaveLogLevel(Static.LogLevel level)
        {
            Serialize(level, SAVE_DIR + LOGLEVEL_FILENAME);
        }

        /// <summary>
        /// A missing file keeps the current Static.Log.Level, but an unreadable file returns the
        /// enum's zero value from Retrieve instead.
        /// </summary>
        public Static.LogLevel RetrieveLogLevel()
        {
            if (File.Exists(SAVE_DIR + LOGLEVEL_FILENAME))
            {
                try
                {
                    return Retrieve<Static.LogLevel>(SAVE_DIR + LOGLEVEL_FILENAME);
                }
                catch { }
            }
            return Static.Log.Level;
        }

        public void SaveAppSettings(AppSettings appSettings)
        {
            Serialize(appSettings, SAVE_DIR + APPSETTINGS_FILENAME);
        }

        /// <summary>
        /// Returns null when the file is absent or on an exception. If the new-format read gives
        /// null, the same file is read again as the older GlobalSettings type and converted using
        /// the current licence. Only if that also fails does the user see an error.
        /// </summary>
        public AppSettings RetrieveAppSettings()
        {
            if (!File.Exists(SAVE_DIR + APPSETTINGS_FILENAME))
            {
                return null;
            }
            try
            {
                var newSettings = Retrieve<AppSettings>(SAVE_DIR + APPSETTINGS_FILENAME);
                if(newSettings == null)
                {
                    //legacy import
                    var oldSettings = Retrieve<GlobalSettings>(SAVE_DIR + APPSETTINGS_FILENAME);
                    if(oldSettings == null)
                    {
                        MessageBoxService.Instance.ShowError(Properties.Resources.FailedLoadAppSettings, Properties.Resources.FailedLoadAppSettingsMessage);
                        return null;
                    }
                    return Utils.LegacyImporter.Converter.OldStyleAppSettingsToNewStyle(oldSettings, SettingsService.Instance.License);
                }

                return newSettings;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The only save here that reports success, so callers can react to a failed write.
        /// </summary>
        public bool SavePortals(List<Portal> portals)
        {
            return Serialize(portals, SAVE_DIR + PORTALS_FILENAME);
        }

        public List<Portal> RetrievePortals()
        {
            return RetrievePortals(SAVE_DIR + PORTALS_FILENAME);
        }

        /// <summary>
        /// Any tab with a blank Path sends the whole file down the legacy path. The file is re-read
        /// as the old Portal type; if any old portal also has a blank PortalPath, the user sees an
        /// error and gets an empty list. Any exception gives an empty list too. For example, a null
        /// newPortals makes the loop throw and lands in the catch.
        /// </summary>
        private List<Portal> RetrievePortals(string fileName)
        {
            if(!File.Exists(fileName))
            {
                return new List<Portal>();
            }
            try 
            {
                bool newPortalTabError = false;
                var newPortals = Retrieve<List<Portal>>(fileName);

                foreach(var p in newPortals)
                {
                    foreach (var tab in p.Tabs.Value)
                    {
                        if (string.IsNullOrWhiteSpace(tab.Path.Value))
                        {
                            newPortalTabError = true;
                            break;
                        }
                    }
                }

                if (newPortalTabError)
                {
                    //legacy import
                    newPortalTabError = false;
                    var oldPortals = Retrieve<List<PortalsMVVM.Model.Portal>>(fileName);
                    foreach (var po in oldPortals)
                    {
                        if (string.IsNullOrWhiteSpace(po.PortalPath))
                        {
                            newPortalTabError = true;
                            break;
                        }
                    }

                    if (newPortalTabError)
                    {
                        MessageBoxService.Instance.ShowError(Properties.Resources.FailedLoadSavedPortals, Properties.Resources.FailedLoadSavedPortalsMessage);
                        return new List<Portal>();
                    }

                    // Old portals are converted using the old GlobalSettings read from the
                    // settings file, one new portal for each old one.
                    var oldSettings = Retrieve<GlobalSettings>(SAVE_DIR + APPSETTINGS_FILENAME);

                    var outPortals = new List<Portal>();
                    foreach (var p in oldPortals)
                    {
                        outPortals.Add(Utils.LegacyImporter.Converter.OldStylePortalToNewStyle(p, oldSettings));
                    }
                    return outPortals;
                }
                return newPortals;

            } 
            catch (Exception)
            {
                return new List<Portal>();
            }
        }

        /// <summary>
        /// Zips the whole save folder into a file the user chooses, and stops on Cancel. A file
        /// already at that name is deleted first because ZipFile.CreateFromDirectory throws when
        /// the destination exists. Errors are reported to the user rather than thrown.
        /// </summary>
        public void ExportSettings()
        {
            var sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.Filter = "Zip File | *.zip";
            var result = sfd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel) return;

            try
            {
                //Remove pre-existing file
                if (File.Exists(sfd.FileName))
                {
                    File.Delete(sfd.FileName);
                }

                ZipFile.CreateFromDirectory(SAVE_DIR, sfd.FileName);

                MessageBoxService.Instance.ShowMessage(Properties.Resources.Success, Properties.Resources.ExportSettingsToMessage + ":\n" + sfd.FileName);
            }
            catch (Exception ex)
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.Error, Properties.Resources.ExportFailedMessage + ":\n" + ex.Message);
            }
        }

        /// <summary>
        /// After a blocking confirmation, the user picks a zip, which is extracted into
        /// SAVE_DIR\import. Each known file and a savedlayouts folder are moved over the live
        /// copies, the import folder is deleted, and RestartApp is called. Files absent from the
        /// zip leave the current ones in place. The log level and settings profiles files are not
        /// moved.
        /// </summary>
        public void ImportSettings()
        {
            bool confirmed = false;
            MessageBoxService.Instance.ShowYesNo(Properties.Resources.AreYouSure, Properties.Resources.ImportSettingsMessage, () => { confirmed = true;}, null);
            if (!confirmed)
                return;

            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Zip File | *.zip";
            var result = ofd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel) return;

            Static.Log.Info("Chosen file: " + ofd.FileName);
            try
            {
                string path = SAVE_DIR + "import";
                // Clears leftovers from an earlier import so extraction does not meet existing
                // files. Errors, such as the folder not existing, are ignored.
                try
                {
                    //Clear import directory if it exists and bye bye
                    DirectoryInfo directory = new DirectoryInfo(SAVE_DIR + "import");

                    foreach (FileInfo file in directory.GetFiles()) file.Delete();
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
                    Directory.Delete(SAVE_DIR + "import");

                }
                catch { }

                ZipFile.ExtractToDirectory(ofd.FileName, path);

                if (File.Exists(path + "\\" + PORTALS_FILENAME))
                {
                    // The existing file is deleted first because File.Move fails when the
                    // destination exists. A failed delete is ignored, and the Move then throws
                    // into the outer catch, which reports the error.
                    try { File.Delete(SAVE_DIR + PORTALS_FILENAME); } catch { }
                    File.Move(path + "\\" + PORTALS_FILENAME, SAVE_DIR + PORTALS_FILENAME);

                }

                if (File.Exists(path + "\\" + APPSETTINGS_FILENAME))
                {
                    try { File.Delete(SAVE_DIR + APPSETTINGS_FILENAME); } catch { }
                    File.Move(path + "\\" + APPSETTINGS_FILENAME, SAVE_DIR + APPSETTINGS_FILENAME);

                }

                if (File.Exists(path + "\\" + LICENSE_FILENAME))
                {
                    try { File.Delete(SAVE_DIR + LICENSE_FILENAME); } catch { }
                    File.Move(path + "\\" + LICENSE_FILENAME, SAVE_DIR + LICENSE_FILENAME);

                }

                if (File.Exists(path + "\\" + DISPLAYSETUPS_FILENAME))
                {
                    try { File.Delete(SAVE_DIR + DISPLAYSETUPS_FILENAME); } catch { }
                    File.Move(path + "\\" + DISPLAYSETUPS_FILENAME, SAVE_DIR + DISPLAYSETUPS_FILENAME);
                }

                if (File.Exists(path + "\\" + LAYOUTS_FILENAME))
                {
                    try { File.Delete(SAVE_DIR + LAYOUTS_FILENAME); } catch { }
                    File.Move(path + "\\" + LAYOUTS_FILENAME, SAVE_DIR + LAYOUTS_FILENAME);

                }

                // Same delete-then-move pattern for the folder, since Directory.Move also needs a
                // free destination.
                if(Directory.Exists(path + "\\savedlayouts"))
                {
                    //clear target savedlayouts dir first
                    try
                    {
                        DirectoryInfo directory = new DirectoryInfo(SAVE_DIR + "savedlayouts");

                        foreach (FileInfo file in directory.GetFiles()) file.Delete();
                        foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
                        Directory.Delete(SAVE_DIR + "savedlayouts");

                    }
                    catch { }

                    Directory.Move(path + "\\savedlayouts", SAVE_DIR + "savedlayouts");
                }

                //Clear import directory if it exists and bye bye
                DirectoryInfo di = new DirectoryInfo(SAVE_DIR + "import");

                foreach (FileInfo file in di.GetFiles()) file.Delete();
                foreach (DirectoryInfo subDirectory in di.GetDirectories()) subDirectory.Delete(true);
                Directory.Delete(SAVE_DIR + "import");

                MessageBoxService.Instance.ShowMessage(Properties.Resources.Success, Properties.Resources.RestartFinishProcessMessage);
                AppManagerService.Instance.RestartApp(false);
            }
            catch (Exception ex)
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.Error, Properties.Resources.ImportFailedMessage + ":\n" + ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, deletes the portals, app settings, layouts and display setups files.
        /// The licence, log level and settings profiles files and any savedlayouts folder are kept.
        /// Delete failures are ignored.
        /// </summary>
        public void FullReset()
        {
            bool confirmed = false;
            MessageBoxService.Instance.ShowYesNo(Properties.Resources.AreYouSure, Properties.Resources.FullResetMessage, () => { confirmed = true; }, null);
            if (!confirmed)
                return;

            if (File.Exists(SAVE_DIR + PORTALS_FILENAME))
            {
                try { File.Delete(SAVE_DIR + PORTALS_FILENAME); } catch { }
               }

            if (File.Exists(SAVE_DIR + APPSETTINGS_FILENAME))
            {
                try { File.Delete(SAVE_DIR + APPSETTINGS_FILENAME); } catch { }
               }

            if (File.Exists(SAVE_DIR + LAYOUTS_FILENAME))
            {
                try { File.Delete(SAVE_DIR + LAYOUTS_FILENAME); } catch { }
                 }

            if (File.Exists(SAVE_DIR + DISPLAYSETUPS_FILENAME))
            {
                try { File.Delete(SAVE_DIR + DISPLAYSETUPS_FILENAME); } catch { }
                 }


            // The message box blocks until dismissed; then a new process is started through
            // WinForms and the current WPF application shuts down.
            MessageBoxService.Instance.ShowMessage(Properties.Resources.Success, Properties.Resources.RestartFinishProcessMessage);
            System.Windows.Forms.Application.Restart();
            Application.Current.Shutdown();
        }
    }
}
