using Portals.Static;
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Questions about the foreground window and the desktop, and the z-order of portal windows.
    /// </summary>
    public sealed class WindowService
    {
        private static readonly Lazy<WindowService> lazy = new Lazy<WindowService>(() => new WindowService());

        public static WindowService Instance { get { return lazy.Value; } }

        /// <summary>
        /// While true, windows passed to KeepOnDesktop are held at the bottom of the z-order.
        /// Peek turns it off while the portals are shown on top.
        /// </summary>
        private bool _keepOnBottom = true;

        private WindowService()
        {
        }

        /// <summary>
        /// True when the desktop itself (Progman, or the WorkerW that hosts the icons once the
        /// wallpaper has been changed) is the foreground window.
        /// </summary>
        public bool IsDesktopActive()
        {
            string className = GetClassName(User32.GetForegroundWindow());
            return className == "Progman" || className == "WorkerW";
        }

        /// <summary>
        /// True when at least one desktop icon is selected.
        /// </summary>
        public bool DesktopIconSelected()
        {
            IntPtr listView = FindDesktopListView();
            if (listView == IntPtr.Zero)
            {
                return false;
            }
            return User32.SendMessage(listView, (uint)User32.WindowsMessage.LVM_GETSELECTEDCOUNT, IntPtr.Zero, IntPtr.Zero).ToInt64() > 0;
        }

        /// <summary>
        /// True when the foreground window is one of the portal windows. Call on the UI thread.
        /// </summary>
        public bool IsPortalWindowActive()
        {
            IntPtr foreground = User32.GetForegroundWindow();
            if (foreground == IntPtr.Zero)
            {
                return false;
            }
            return PortalService.Instance.Portals.Any(pwvm => new WindowInteropHelper(pwvm.ThisWindow).Handle == foreground);
        }

        /// <summary>
        /// The title of the foreground window, or null when there is no foreground window.
        /// </summary>
        public string GetActiveWindowName()
        {
            IntPtr foreground = User32.GetForegroundWindow();
            if (foreground == IntPtr.Zero)
            {
                return null;
            }
            var title = new StringBuilder(256);
            User32.GetWindowText(foreground, title, title.Capacity);
            return title.ToString();
        }

        /// <summary>
        /// Puts the window at the bottom of the z-order without activating, moving or resizing it.
        /// </summary>
        public void MoveToBottom(Window w)
        {
            User32.SetWindowPos(new WindowInteropHelper(w).Handle, User32.HWND_BOTTOM, 0, 0, 0, 0, User32.SWP_NOACTIVATE | User32.SWP_NOMOVE | User32.SWP_NOSIZE);
        }

        public void SetKeepOnBottom(bool on)
        {
            _keepOnBottom = on;
        }

        /// <summary>
        /// Hooks the window so that, while keep-on-bottom is on, every change of its z-order
        /// (activation, a click, Topmost being cleared) sends it to the bottom instead.
        /// </summary>
        public void KeepOnDesktop(Window w)
        {
            IntPtr handle = new WindowInteropHelper(w).EnsureHandle();
            HwndSource.FromHwnd(handle)?.AddHook(KeepOnBottomHook);
        }

        private IntPtr KeepOnBottomHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (_keepOnBottom && msg == (int)User32.WindowsMessage.WM_WINDOWPOSCHANGING)
            {
                var windowPos = Marshal.PtrToStructure<WINDOWPOS>(lParam);
                if ((windowPos.flags & User32.SWP_NOZORDER) == 0)
                {
                    windowPos.hwndInsertAfter = User32.HWND_BOTTOM;
                    Marshal.StructureToPtr(windowPos, lParam, false);
                }
            }
            return IntPtr.Zero;
        }

        private static string GetClassName(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                return null;
            }
            var className = new StringBuilder(256);
            return User32.GetClassName(hWnd, className, className.Capacity) == 0 ? null : className.ToString();
        }

        /// <summary>
        /// The desktop's icon list: Progman > SHELLDLL_DefView > SysListView32, or, once the
        /// wallpaper has been changed, the same chain under one of the WorkerW windows.
        /// </summary>
        private static IntPtr FindDesktopListView()
        {
            IntPtr defView = User32.FindWindowEx(User32.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null);
            IntPtr workerW = IntPtr.Zero;
            while (defView == IntPtr.Zero)
            {
                workerW = User32.FindWindowEx(IntPtr.Zero, workerW, "WorkerW", null);
                if (workerW == IntPtr.Zero)
                {
                    Log.Debug("Desktop icon list not found.");
                    return IntPtr.Zero;
                }
                defView = User32.FindWindowEx(workerW, IntPtr.Zero, "SHELLDLL_DefView", null);
            }
            return User32.FindWindowEx(defView, IntPtr.Zero, "SysListView32", null);
        }
    }
}
