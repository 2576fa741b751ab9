/*
 * Declares the IShellFolder COM interface, through which the shell's namespace is browsed by item
 * ID lists. Shell32.SHGetDesktopFolder returns a root folder as a raw pointer. ParseDisplayName,
 * EnumObjects and BindToObject then lead to child items and folders. GetDisplayNameOf fills a
 * STRRET that SHLWAPI.StrRetToBuf turns into text.
 */
using System;
using System.Runtime.InteropServices;

namespace Portals.Win32.Interop;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("000214E6-0000-0000-C000-000000000046")]
public interface IShellFolder {
    /// <summary>
    /// pchEaten reports how many characters were parsed. pdwAttributes carries in the attributes to
    /// query and carries out their values for the parsed item.
    /// </summary>
    [PreserveSig]
    int ParseDisplayName(
        [In] nint hwnd,
        [In] nint pbc,
        [In, MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
        ref uint pchEaten,
        out nint ppidl,
        ref Enums.SFGAO pdwAttributes);

    /// <summary>
    /// enumIDList is a raw enumerator pointer that yields child ID lists filtered by grfFlags.
    /// </summary>
    [PreserveSig]
    int EnumObjects(
        [In] nint hwnd,
        [In] Enums.SHCONTF grfFlags,
        out nint enumIDList);

    [PreserveSig]
    int BindToObject(
        [In] nint pidl,
        [In] nint pbc,
        [In] ref Guid riid,
        out nint ppv);

    [PreserveSig]
    int BindToStorage(
        [In] nint pidl,
        [In] nint pbc,
        [In] ref Guid riid,
        out nint ppv);

    [PreserveSig]
    int CompareIDs(
        [In] nint lParam,
        [In] nint pidl1,
        [In] nint pidl2);

    [PreserveSig]
    int CreateViewObject(
        [In] nint hwndOwner,
        [In] ref Guid riid,
        out nint ppv);

    /// <summary>
    /// cidl must equal the apidl length. On return, rgfInOut keeps only the requested attributes
    /// that hold for all the listed items.
    /// </summary>
    [PreserveSig]
    int GetAttributesOf(
        [In] uint cidl,
        [In, MarshalAs(UnmanagedType.LPArray)] nint[] apidl,
        ref Enums.SFGAO rgfInOut);

    [PreserveSig]
    int GetUIObjectOf(
        [In] nint hwndOwner,
        [In] uint cidl,
        [In, MarshalAs(UnmanagedType.LPArray)] nint[] apidl,
        [In] ref Guid riid,
        [In] nint rgfReserved,
        out nint ppv);

    /// <summary>
    /// lpName points to a caller-allocated STRRET buffer, read afterwards with SHLWAPI.StrRetToBuf.
    /// </summary>
    [PreserveSig]
    int GetDisplayNameOf(
        [In] nint pidl,
        [In] Enums.SHGNO uFlags,
        [In] nint lpName);

    [PreserveSig]
    int SetNameOf(
        [In] nint hwnd,
        [In] nint pidl,
        [In, MarshalAs(UnmanagedType.LPWStr)] string pszName,
        [In] Enums.SHGNO uFlags,
        out nint ppidlOut);
}
