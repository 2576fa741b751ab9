/*
 * Declares native entry points in shlwapi.dll and shell32.dll used for shell file work. These
 * cover parsing paths into shell items, getting the desktop folder, file operations, launching,
 * icons and the system image lists. Most calls return an HRESULT or a count, and errors are not
 * turned into exceptions. Several calls hand back raw pointers or handles typed as nint, which the
 * caller must then use through the interfaces in Interop.
 */
using System;
using System.Runtime.InteropServices;

namespace Portals.Win32.PInvoke;

/// <summary>
/// Holds the shlwapi.dll import, even though the file is named for Shell32.
/// </summary>
public static class SHLWAPI {
    const string DLLNAME = "shlwapi.dll";

    /// <summary>
    /// pstr is the STRRET filled by IShellFolder.GetDisplayNameOf, and pidl is the item it
    /// describes. cchBuf should not exceed pszBuf's capacity.
    /// </summary>
    [DllImport(DLLNAME, SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "StrRetToBuf")]
    public static extern int StrRetToBuf(
        [In] nint pstr,
        [In] nint pidl,
        [Out] System.Text.StringBuilder pszBuf,
        [In] int cchBuf);
}

public static class Shell32 {
    const string DLLNAME = "shell32.dll";

    /// <summary>
    /// riid selects the interface that shellItem is returned as. A failing HRESULT leaves shellItem
    /// unusable.
    /// </summary>
    [DllImport(DLLNAME, SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern int SHCreateItemFromParsingName(
            [In][MarshalAs(UnmanagedType.LPWStr)] string path,
            [In] nint pbc,
            ref Guid riid,
            [Out][MarshalAs(UnmanagedType.Interface)] out Interop.IShellItem shellItem);

    /// <summary>
    /// ppshf receives a raw IShellFolder pointer for the namespace root.
    /// </summary>
    [DllImport(DLLNAME)]
    public static extern int SHGetDesktopFolder(
        out nint ppshf);

    #region public static extern int SHFileOperation

    /// <summary>
    /// Both imports bind to the same SHFileOperation export and differ only in the struct type
    /// passed. The caller picks the variant whose struct layout matches the running process.
    /// </summary>
    [DllImport(DLLNAME, SetLastError = true, CharSet = CharSet.Auto, ThrowOnUnmappableChar = true, EntryPoint = "SHFileOperation")]
    public static extern int SHFileOperation32(ref Structs.SHFILEOPSTRUCT32 lpFileOp);

    [DllImport(DLLNAME, SetLastError = true, CharSet = CharSet.Auto, ThrowOnUnmappableChar = true, EntryPoint = "SHFileOperation")]
    public static extern int SHFileOperation64(ref Structs.SHFILEOPSTRUCT64 lpFileOp);
    #endregion

    [DllImport(DLLNAME, CharSet = CharSet.Auto)]
    public static extern bool ShellExecuteEx(ref Structs.SHELLEXECUTEINFO lpExecInfo);

    /// <summary>
    /// cbSizeFileInfo should be the marshalled size of SHFILEINFO. What the return value means
    /// depends on uFlags.
    /// </summary>
    [DllImport(DLLNAME, CharSet = CharSet.Unicode)]
    public static extern nint SHGetFileInfo(
        string pszPath,
        uint dwFileAttributes,
        ref Structs.SHFILEINFO psfi,
        uint cbSizeFileInfo,
        uint uFlags);

    /// <summary>
    /// ExactSpelling with the W entry point calls the wide version directly. The return value is
    /// the number of icons extracted.
    /// </summary>
    [DllImport(DLLNAME, CharSet = CharSet.Unicode, EntryPoint = "ExtractIconExW", ExactSpelling = true)]
    public static extern int ExtractIconEx(string sFile,
                                           int iIndex,
                                           out nint piLargeVersion,
                                           out nint piSmallVersion,
                                           int amountIcons);

    /// <summary>
    /// This function is imported by ordinal rather than by name. On success, ppv receives the
    /// IImageList declared in Interop.
    /// </summary>
    [DllImport(DLLNAME, EntryPoint = "#727")]
    public static extern int SHGetImageList(int iImageList,
                                               ref Guid riid,
                                               ref Interop.IImageList ppv);

    [DllImport(DLLNAME)]
    public static extern int SHGetIconOverlayIndex(string pszIconPath, int iIconIndex);

    /// <summary>
    /// The cbSize field of psii must be set before the call.
    /// </summary>
    [DllImport(DLLNAME)]
    public static extern int SHGetStockIconInfo(uint siid, Enums.SHGSI uFlags,
           ref Structs.SHSTOCKICONINFO psii);
}
