using System.Runtime.InteropServices;

namespace Portals.Win32.PInvoke;

/// <summary>
/// Menu and icon functions used by the shell context menu and the shell icons.
/// </summary>
public static partial class User32
{
    public const uint TPM_RIGHTBUTTON = 0x0002;
    public const uint TPM_RETURNCMD = 0x0100;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern nint CreatePopupMenu();

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DestroyMenu(nint hMenu);

    /// <summary>
    /// With TPM_RETURNCMD the result is the chosen item's id (0 when the menu was dismissed), not a BOOL.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    public static extern int TrackPopupMenuEx(nint hMenu, uint uFlags, int x, int y, nint hwnd, nint lptpm);

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DestroyIcon(nint hIcon);
}
