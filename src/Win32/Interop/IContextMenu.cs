using System.Runtime.InteropServices;

namespace Portals.Win32.Interop;

/// <summary>
/// Slot order follows the native IContextMenu vtable; keep declarations in this sequence.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("000214E4-0000-0000-C000-000000000046")]
public interface IContextMenu
{
    /// <summary>
    /// On success the HRESULT's code part holds the largest command offset used plus one.
    /// </summary>
    [PreserveSig]
    int QueryContextMenu(
        [In] nint hmenu,
        [In] uint indexMenu,
        [In] uint idCmdFirst,
        [In] uint idCmdLast,
        [In] uint uFlags);

    /// <summary>
    /// Takes a CMINVOKECOMMANDINFO or, with cbSize saying so, a CMINVOKECOMMANDINFOEX.
    /// </summary>
    [PreserveSig]
    int InvokeCommand([In] ref CMINVOKECOMMANDINFOEX pici);

    [PreserveSig]
    int GetCommandString(
        [In] nuint idCmd,
        [In] uint uType,
        [In] nint pReserved,
        [In] nint pszName,
        [In] uint cchMax);
}

/// <summary>
/// Adds HandleMenuMsg, through which the owner window forwards the messages that fill lazily built
/// submenus ("Send to", "Open with") and draw owner-drawn items. It repeats IContextMenu's
/// methods first because the vtable continues from them.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("000214F4-0000-0000-C000-000000000046")]
public interface IContextMenu2
{
    [PreserveSig]
    int QueryContextMenu(
        [In] nint hmenu,
        [In] uint indexMenu,
        [In] uint idCmdFirst,
        [In] uint idCmdLast,
        [In] uint uFlags);

    [PreserveSig]
    int InvokeCommand([In] ref CMINVOKECOMMANDINFOEX pici);

    [PreserveSig]
    int GetCommandString(
        [In] nuint idCmd,
        [In] uint uType,
        [In] nint pReserved,
        [In] nint pszName,
        [In] uint cchMax);

    [PreserveSig]
    int HandleMenuMsg(
        [In] uint uMsg,
        [In] nint wParam,
        [In] nint lParam);
}

/// <summary>
/// Native CMINVOKECOMMANDINFOEX; cbSize must be its marshalled size. lpVerb / lpVerbW carry either
/// a verb string pointer or, as here, a command offset (MAKEINTRESOURCE), so they are raw pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CMINVOKECOMMANDINFOEX
{
    public uint cbSize;
    public uint fMask;
    public nint hwnd;
    public nint lpVerb;
    [MarshalAs(UnmanagedType.LPStr)] public string lpParameters;
    [MarshalAs(UnmanagedType.LPStr)] public string lpDirectory;
    public int nShow;
    public uint dwHotKey;
    public nint hIcon;
    [MarshalAs(UnmanagedType.LPStr)] public string lpTitle;
    public nint lpVerbW;
    [MarshalAs(UnmanagedType.LPWStr)] public string lpParametersW;
    [MarshalAs(UnmanagedType.LPWStr)] public string lpDirectoryW;
    [MarshalAs(UnmanagedType.LPWStr)] public string lpTitleW;
    public Structs.POINT ptInvoke;
}
