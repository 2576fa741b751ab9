/*
 * Sends a file path to an already running external previewer: QuickLook through a named pipe, and
 * Seer through a WM_COPYDATA message to its window. Each entry point first checks that a process
 * with the previewer's name exists. It then calls IsWindowOfClassVisible to decide whether a
 * non-toggle request should be dropped. That check gathers all top-level windows through
 * GetAllWindows and matches their class names by a case- and accent-insensitive substring.
 */
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Portals
{
    public static class FilePreviewIntegrations
    {
        // Seer
        private const string SEER_CLASS_NAME = "SeerWindowClass";
        private const string QUICKLOOK_PROCESSNAME = "QuickLook";
        private const string SEER_PROCESSNAME = "Seer";
        /// <summary>
        /// Placed in the dwData field of the COPYDATASTRUCT sent to the Seer window.
        /// </summary>
        private const int SEER_INVOKE_W32 = 5000;
        /// <summary>
        /// With toggle true, a Toggle message is always sent; with toggle false, a Switch message
        /// is sent only when a matching window is already visible, and otherwise nothing is sent.
        /// </summary>
        public static void PreviewFileInQuickLook(string fileName, bool toggle = true)
        {
            Process[] quickLookProcesses = Process.GetProcessesByName(QUICKLOOK_PROCESSNAME);
            if (quickLookProcesses.Length == 0)
            {
                Static.Log.Debug("Quicklook not runnung!");
                return;
            }
            Static.Log.Info("Quicklook triggered...");

            // Matching is by substring, so any visible window whose class name contains this text,
            // in any case, counts as open.
            bool alreadyopen = IsWindowOfClassVisible("Quicklook.exe");
            Static.Log.Debug("toggle: " + toggle.ToString() + " || AlreadyOpen: " + alreadyopen.ToString());

            if (!toggle && !alreadyopen)
            {
                Static.Log.Debug("Window isnt open for switch, aborting");
                return;
            }

            // The pipe name carries the current user's SID; if User is null, the name ends right
            // after the last dot.
            string pipeName = "QuickLook.App.Pipe." + WindowsIdentity.GetCurrent().User?.Value;

            string toggleMessage = "QuickLook.App.PipeMessages.Toggle";
            string switchMessage = "QuickLook.App.PipeMessages.Switch";

            // A null path still produces a well-formed line such as
            // "QuickLook.App.PipeMessages.Toggle|".
            fileName ??= "";

            try
            {
                using var pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                // Connect has no timeout, so this call waits until the pipe server accepts the
                // connection.
                pipeClient.Connect();

                // The early return above removes the case where both flags are false, so only an
                // open window with toggle false gets Switch.
                string message = alreadyopen && !toggle ? switchMessage : toggleMessage;

                using var sw = new StreamWriter(pipeClient);
                // One line per request in the form "message|path", flushed so it is written before
                // the pipe is disposed.
                sw.WriteLine(message + "|" + fileName);
                sw.Flush();
            }
            catch (Exception)
            {
            }
        }
        public static void PreviewFileInSeer(string filePath, bool toggle = true)
        {
            Process[] seerProcesses = Process.GetProcessesByName(SEER_PROCESSNAME);
            if (seerProcesses.Length == 0)
            {
                Static.Log.Debug("Seer not runnung!");
                return;
            }

            // Not the 'toggle' button, so if its not open give in
            if (!IsWindowOfClassVisible(SEER_CLASS_NAME) && !toggle)
            {
                return;
            }

            Static.Log.Info("Starting seer interop... finding window...");
            // Unlike the visibility check, this lookup needs the exact class name.
            var windowHandle = User32.FindWindowEx(IntPtr.Zero, IntPtr.Zero, SEER_CLASS_NAME, null);
            if (windowHandle == IntPtr.Zero)
            {
                Static.Log.Info("Didnt find the window...");
                return;
            }

            Static.Log.Info("Found the window... creating data...");
            // Prepares the message data
            COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)SEER_INVOKE_W32;
            // The byte count for UTF-16 includes the terminating null; for example, "C:\a" has 4
            // chars and gives (4+1)*2 = 10 bytes.
            cds.cbData = (filePath.Length + 1) * 2; // unicode
            cds.lpData = Marshal.StringToHGlobalUni(filePath);

            Static.Log.Info("Sending the message with: " + filePath);
            // Sends the actual message
            User32.SendMessage(windowHandle, (uint)User32.WindowsMessage.WM_COPYDATA, IntPtr.Zero, ref cds);

            // Free the memory
            Static.Log.Info("Freeing memory...");
            Marshal.FreeHGlobal(cds.lpData);
        }
        /// <summary>
        /// A function for the .Contains method but custom ignoring special characters/diacritics
        /// </summary>
        /// <param name="source"></param>
        /// <param name="toCheck"></param>
        /// <returns></returns>
        private static bool ContainsIgnoreCaseAndAccents(this string source, string toCheck)
        {
            // A fixed en-US CompareInfo makes matching independent of the user's culture;
            // IgnoreNonSpace lets "é" match "e".
            var compareInfo = new CultureInfo("en-US").CompareInfo;
            var options = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;
            // An empty toCheck is found at index 0, so it matches every source.
            return compareInfo.IndexOf(source, toCheck, options) != -1;
        }
        /// <summary>
        /// Probably should be in some other class, gets all the currently open windowss
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetAllWindows()
        {
            ArrayList windows = new ArrayList();
            // Returning true for each handle makes EnumWindows continue until every top-level
            // window has been collected.
            User32.EnumedWindow callback = (IntPtr windowHandle, ArrayList windowHandles) =>
            {
                windowHandles.Add(windowHandle);
                return true;   // return true to continue the enumeration
            };

            // The list is passed to EnumWindows and handed back to the callback on each call,
            // which fills it.
            User32.EnumWindows(callback, windows);
            return windows;
        }
        /// <summary>
        /// For QL its class doesnt contain the name, because of that enumwindows to search all the window classes
        /// </summary>
        /// <param name="classNameContaining"></param>
        /// <returns></returns>
        private static bool IsWindowOfClassVisible(string classNameContaining)
        {
            // The loop stops at the first visible match; a match that is hidden is only logged,
            // and the search goes on.
            bool isVisible = false;
            ArrayList allWindows = GetAllWindows();
            foreach (var window in allWindows)
            {
                var windowHandle = (IntPtr)window;
                const int nChars = 256;
                var className = new StringBuilder(nChars);
                // Class names are read into a buffer of up to 256 chars; when GetClassName returns
                // 0, the window is skipped.
                if (User32.GetClassName(windowHandle, className, className.Capacity) != 0)
                {
                    if (className.ToString().ContainsIgnoreCaseAndAccents(classNameContaining))
                    {
                        if (User32.IsWindowVisible(windowHandle))
                        {
                            isVisible = true;
                            break;
                        }
                        else
                        {
                            Static.Log.Debug(className.ToString() + " = " + isVisible.ToString());
                        }
                    }
                }
            }
            return isVisible;
        }
    }
}
