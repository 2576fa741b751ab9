using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using Portals.Win32.Structs;

namespace Portals.Win32.PInvoke;

/// <summary>
/// user32.dll declarations. Partial: other files may add their own groups of functions, so no
/// private names (such as a shared DLL-name constant) are declared here.
/// </summary>
public static partial class User32 {
    /// <summary>
    /// Window messages sent or watched by the app.
    /// </summary>
    public enum WindowsMessage : uint {
        WM_WINDOWPOSCHANGING = 0x0046,
        WM_COPYDATA = 0x004A,
        WM_LBUTTONDOWN = 0x0201,
        LVM_GETSELECTEDCOUNT = 0x1000 + 50,
    }

    public static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

    public const uint SWP_NOSIZE = 0x0001;
    public const uint SWP_NOMOVE = 0x0002;
    public const uint SWP_NOZORDER = 0x0004;
    public const uint SWP_NOACTIVATE = 0x0010;

    public const int SM_CXDOUBLECLK = 36;
    public const int SM_CYDOUBLECLK = 37;

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Called once per top-level window with the list given to EnumWindows; return false to stop.
    /// </summary>
    public delegate bool EnumedWindow(IntPtr handleWindow, ArrayList handles);

    private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    [DllImport("user32.dll", EntryPoint = "EnumWindows")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool EnumWindowsNative(EnumWindowsProc lpEnumFunc, IntPtr lParam);

    /// <summary>
    /// Enumerates the top-level windows. The list never crosses into native code: the native
    /// callback closes over it and hands it to <paramref name="callback"/>; the callback delegate
    /// stays alive for the length of the native call.
    /// </summary>
    public static bool EnumWindows(EnumedWindow callback, ArrayList handles) {
        return EnumWindowsNative((hWnd, lParam) => callback(hWnd, handles), IntPtr.Zero);
    }

    /// <summary>
    /// Returns the number of characters copied, 0 on failure.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool IsWindowVisible(IntPtr hWnd);

    /// <summary>
    /// IntPtr.Zero when no window is in the foreground (e.g. while activation is changing).
    /// </summary>
    [DllImport("user32.dll")]
    public static extern IntPtr GetForegroundWindow();

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    /// <summary>
    /// Hook procedure of SetWindowsHookEx; whoever installs it must keep the delegate referenced
    /// until the hook is removed.
    /// </summary>
    public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr SetWindowsHookEx(Enums.HookType idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll")]
    public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// The double-click time in milliseconds.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern uint GetDoubleClickTime();

    [DllImport("user32.dll")]
    public static extern int GetSystemMetrics(int nIndex);
}
