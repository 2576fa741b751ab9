using Portals.Static;
using Portals.Win32.Interop;
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Portals.Win32;

/// <summary>
/// The Windows shell context menu of files and folders.
/// </summary>
public static class ShellContextMenu
{
    /// <summary>
    /// Command ids start at 1, so InvokeCommand gets the chosen id minus CMD_FIRST. 0 stays free to
    /// mean nothing was chosen.
    /// </summary>
    private const uint CMD_FIRST = 1;
    private const uint CMD_LAST = 0x7FFF;
    private const uint CMF_NORMAL = 0x0;
    private const uint CMF_EXTENDEDVERBS = 0x100;
    private const uint CMIC_MASK_UNICODE = 0x4000;
    private const uint CMIC_MASK_SHIFT_DOWN = 0x10000000;
    private const uint CMIC_MASK_PTINVOKE = 0x20000000;
    private const uint CMIC_MASK_CONTROL_DOWN = 0x40000000;
    private const int SW_SHOWNORMAL = 1;
    private const int WM_DRAWITEM = 0x002B;
    private const int WM_MEASUREITEM = 0x002C;
    private const int WM_INITMENUPOPUP = 0x0117;

    /// <summary>
    /// Shows the shell context menu of the items (all in one folder) at the screen point, owned by
    /// the window, and runs the chosen command. Returns when the menu has closed.
    /// </summary>
    public static void Show(IList<string> paths, System.Drawing.Point screenPoint, Window owner)
    {
        nint hwnd = new WindowInteropHelper(owner).Handle;
        // paths must be non-empty and share one folder. Only the first path's folder is bound, and
        // each item is looked up there by file name. An empty list throws here, before the try.
        string folderPath = Path.GetDirectoryName(paths[0]);

        IShellFolder desktop = null;
        IShellFolder folder = null;
        IContextMenu contextMenu = null;
        nint folderPidl = 0;
        var childPidls = new List<nint>();
        nint hMenu = 0;
        HwndSource source = null;
        HwndSourceHook hook = null;
        try
        {
            Marshal.ThrowExceptionForHR(Shell32.SHGetDesktopFolder(out nint desktopPtr));
            desktop = TakeComObject<IShellFolder>(desktopPtr);

            // eaten and attributes are in/out. Attributes 0 asks for none.
            uint eaten = 0;
            Enums.SFGAO attributes = 0;
            Marshal.ThrowExceptionForHR(desktop.ParseDisplayName(hwnd, 0, folderPath, ref eaten, out folderPidl, ref attributes));
            Guid iidShellFolder = typeof(IShellFolder).GUID;
            Marshal.ThrowExceptionForHR(desktop.BindToObject(folderPidl, 0, ref iidShellFolder, out nint folderPtr));
            folder = TakeComObject<IShellFolder>(folderPtr);

            foreach (string path in paths)
            {
                // Reset for each item because the previous parse wrote to them.
                eaten = 0;
                attributes = 0;
                Marshal.ThrowExceptionForHR(folder.ParseDisplayName(hwnd, 0, Path.GetFileName(path), ref eaten, out nint childPidl, ref attributes));
                // Each PIDL is freed in finally, even if a later parse throws.
                childPidls.Add(childPidl);
            }

            Guid iidContextMenu = typeof(IContextMenu).GUID;
            // The child PIDLs are relative to folder, as GetUIObjectOf requires.
            Marshal.ThrowExceptionForHR(folder.GetUIObjectOf(hwnd, (uint)childPidls.Count, childPidls.ToArray(), ref iidContextMenu, 0, out nint menuPtr));
            contextMenu = TakeComObject<IContextMenu>(menuPtr);

            hMenu = User32.CreatePopupMenu();
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // Shift adds the extended verbs, as a shell Shift+right-click does.
            Marshal.ThrowExceptionForHR(contextMenu.QueryContextMenu(hMenu, 0, CMD_FIRST, CMD_LAST, shift ? CMF_EXTENDEDVERBS : CMF_NORMAL));

            // Submenus such as "Send to" and "Open with" are filled only when the owner window
            // forwards these menu messages to the handler.
            if (contextMenu is IContextMenu2 contextMenu2)
            {
                source = HwndSource.FromHwnd(hwnd);
                // HandleMenuMsg returns 0 (S_OK) when it handled the message. WM_INITMENUPOPUP
                // then returns 0, while draw and measure return TRUE, as those messages expect.
                hook = (nint h, int msg, nint wParam, nint lParam, ref bool handled) =>
                {
                    if ((msg == WM_INITMENUPOPUP || msg == WM_DRAWITEM || msg == WM_MEASUREITEM)
                        && contextMenu2.HandleMenuMsg((uint)msg, wParam, lParam) == 0)
                    {
                        handled = true;
                        return msg == WM_INITMENUPOPUP ? 0 : 1;
                    }
                    return 0;
                };
                source.AddHook(hook);
            }

            // The menu only closes on a click elsewhere when its owner is the foreground window.
            owner.Activate();
            // With TPM_RETURNCMD, the chosen id is returned instead of being posted as WM_COMMAND;
            // the call returns 0 when the menu is dismissed.
            int command = User32.TrackPopupMenuEx(hMenu, User32.TPM_RETURNCMD | User32.TPM_RIGHTBUTTON,
                screenPoint.X, screenPoint.Y, hwnd, 0);
            if (command <= 0)
            {
                return;
            }

            // Read again after the menu closes, so Shift or Ctrl held at the click reach the
            // command.
            ModifierKeys modifiers = Keyboard.Modifiers;
            // The verb is passed as an integer offset, not a string, in both the ANSI and the wide
            // field.
            var invoke = new CMINVOKECOMMANDINFOEX
            {
                cbSize = (uint)Marshal.SizeOf<CMINVOKECOMMANDINFOEX>(),
                fMask = CMIC_MASK_UNICODE | CMIC_MASK_PTINVOKE
                    | ((modifiers & ModifierKeys.Shift) != 0 ? CMIC_MASK_SHIFT_DOWN : 0)
                    | ((modifiers & ModifierKeys.Control) != 0 ? CMIC_MASK_CONTROL_DOWN : 0),
                hwnd = hwnd,
                lpVerb = (nint)(command - CMD_FIRST),
                lpVerbW = (nint)(command - CMD_FIRST),
                lpDirectory = folderPath,
                lpDirectoryW = folderPath,
                nShow = SW_SHOWNORMAL,
                ptInvoke = new POINT(screenPoint.X, screenPoint.Y),
            };
            Marshal.ThrowExceptionForHR(contextMenu.InvokeCommand(ref invoke));
        }
        catch (Exception ex)
        {
            // Failures inside the try are logged only and never reach the caller.
            Log.Error("Shell context menu failed for " + string.Join(", ", paths) + ": " + ex.Message);
        }
        finally
        {
            // The hook goes first, so no menu message reaches contextMenu2 after the release
            // below.
            source?.RemoveHook(hook);
            if (hMenu != 0)
            {
                User32.DestroyMenu(hMenu);
            }
            foreach (nint childPidl in childPidls)
            {
                Marshal.FreeCoTaskMem(childPidl);
            }
            // FreeCoTaskMem does nothing for 0, which folderPidl still is if parsing never
            // succeeded.
            Marshal.FreeCoTaskMem(folderPidl);
            if (contextMenu != null)
            {
                // Released in reverse order of creation.
                Marshal.ReleaseComObject(contextMenu);
            }
            if (folder != null)
            {
                Marshal.ReleaseComObject(folder);
            }
            if (desktop != null)
            {
                Marshal.ReleaseComObject(desktop);
            }
        }
    }

    /// <summary>
    /// Wraps a raw interface pointer the caller owns, handing its reference over to the wrapper.
    /// </summary>
    private static T TakeComObject<T>(nint ptr)
    {
        try
        {
            // GetObjectForIUnknown adds its own reference, so releasing ptr leaves the wrapper as
            // the only owner. The finally releases ptr even when wrapping throws.
            return (T)Marshal.GetObjectForIUnknown(ptr);
        }
        finally
        {
            Marshal.Release(ptr);
        }
    }
}
