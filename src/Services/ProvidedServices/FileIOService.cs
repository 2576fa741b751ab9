using Portals.Static;
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// File operations on portal items. RenameItem and the fields use no WPF types.
    /// </summary>
    public sealed class FileIOService
    {
        private static readonly Lazy<FileIOService> lazy = new Lazy<FileIOService>(() => new FileIOService());

        public static FileIOService Instance { get { return lazy.Value; } }

        // SHFileOperation functions and flags (shellapi.h)
        private const uint FO_MOVE = 0x0001;
        private const uint FO_COPY = 0x0002;
        private const uint FO_DELETE = 0x0003;
        private const ushort FOF_ALLOWUNDO = 0x0040;
        private const ushort FOF_WANTNUKEWARNING = 0x4000;
        /// <summary>
        /// The user cancelled the operation.
        /// </summary>
        private const int ERROR_CANCELLED = 1223;

        private FileIOService()
        {
        }

        /// <summary>
        /// Renames (moves) a file or folder; a failure is logged and shown to the user.
        /// </summary>
        public void RenameItem(string oldPath, string newPath)
        {
            if (string.Equals(oldPath, newPath, StringComparison.Ordinal))
            {
                return;
            }
            try
            {
                if (Directory.Exists(oldPath))
                {
                    Directory.Move(oldPath, newPath);
                }
                else
                {
                    File.Move(oldPath, newPath);
                }
                Log.Info($"Renamed {oldPath} to {newPath}");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to rename {oldPath} to {newPath}: {e.Message}");
                MessageBoxService.Instance.ShowError(Properties.Resources.ErrorWhileRenaming, e.Message);
            }
        }

        /// <summary>
        /// With openWith null, opens each path through the shell (as a double click in Explorer
        /// would). Otherwise each path is a program that is started with the openWith files as its
        /// arguments (files dropped onto it).
        /// </summary>
        public void OpenFiles(string[] paths, string[] openWith)
        {
            foreach (string path in paths)
            {
                try
                {
                    var startInfo = new ProcessStartInfo(path)
                    {
                        UseShellExecute = true,
                        // Programs expect to start in their own folder, as when opened from Explorer.
                        WorkingDirectory = Path.GetDirectoryName(path) ?? string.Empty
                    };
                    if (openWith != null)
                    {
                        startInfo.Arguments = string.Join(" ", openWith.Select(file => "\"" + file + "\""));
                    }
                    Process.Start(startInfo);
                }
                catch (Exception e)
                {
                    Log.Error($"Failed to open {path}: {e.Message}");
                    MessageBoxService.Instance.ShowError(Properties.Resources.Error, e.Message);
                }
            }
        }

        /// <summary>
        /// Sends the items to the recycle bin, or deletes them for good when Shift is held and
        /// ShiftDeleteToSkipRecycleBin is on. Windows asks for confirmation as Explorer does.
        /// </summary>
        public void DeleteItems(string[] paths)
        {
            bool shiftHeld = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool permanent = shiftHeld && SettingsService.Instance.AppSettings.ShiftDeleteToSkipRecycleBin.Value;
            if (shiftHeld && !permanent)
            {
                MessageBoxService.Instance.ShowMessage(Properties.Resources.Delete, Properties.Resources.PermanentDeleteNotEnabledMessage);
            }
            FileOperation(FO_DELETE, paths, null, permanent ? (ushort)0 : (ushort)(FOF_ALLOWUNDO | FOF_WANTNUKEWARNING));
        }

        public void CopyItems(string[] paths, string destinationFolder)
        {
            FileOperation(FO_COPY, paths, destinationFolder, FOF_ALLOWUNDO);
        }

        public void MoveItems(string[] paths, string destinationFolder)
        {
            FileOperation(FO_MOVE, paths, destinationFolder, FOF_ALLOWUNDO);
        }

        /// <summary>
        /// Runs SHFileOperation, which shows Windows' own progress, confirmation and error dialogs.
        /// The path lists are null-separated and end with a double null (the marshaller adds the
        /// last one). The struct layout differs between 32- and 64-bit processes.
        /// </summary>
        private void FileOperation(uint function, string[] paths, string destination, ushort flags)
        {
            string from = string.Join("\0", paths) + "\0";
            string to = destination == null ? null : destination + "\0";
            int result;
            bool aborted;
            if (IntPtr.Size == 8)
            {
                var op = new SHFILEOPSTRUCT64() { hwnd = IntPtr.Zero, wFunc = function, pFrom = from, pTo = to, fFlags = flags };
                result = Shell32.SHFileOperation64(ref op);
                aborted = op.fAnyOperationsAborted;
            }
            else
            {
                var op = new SHFILEOPSTRUCT32() { hwnd = IntPtr.Zero, wFunc = function, pFrom = from, pTo = to, fFlags = flags };
                result = Shell32.SHFileOperation32(ref op);
                aborted = op.fAnyOperationsAborted;
            }

            if (result == ERROR_CANCELLED || aborted)
            {
                Log.Info($"File operation {function} cancelled by the user.");
            }
            else if (result != 0)
            {
                Log.Error($"File operation {function} on {from.Replace('\0', ';')} failed with code {result}.");
            }
        }
    }
}
