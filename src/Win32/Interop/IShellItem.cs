using System;
using System.Runtime.InteropServices;

namespace Portals.Win32.Interop;

/// <summary>
/// Slot order follows the native IShellItem vtable; keep declarations in this sequence.
/// Shell32.SHCreateItemFromParsingName hands one out for a path.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
public interface IShellItem {
    [PreserveSig]
    int BindToHandler(
        [In] nint pbc,
        [In] ref Guid bhid,
        [In] ref Guid riid,
        out nint ppv);

    [PreserveSig]
    int GetParent(out IShellItem ppsi);

    /// <summary>
    /// ppszName is allocated by the shell; free it with Marshal.FreeCoTaskMem.
    /// </summary>
    [PreserveSig]
    int GetDisplayName(
        [In] Enums.SIGDN sigdnName,
        out nint ppszName);

    [PreserveSig]
    int GetAttributes(
        [In] Enums.SFGAO sfgaoMask,
        out Enums.SFGAO psfgaoAttribs);

    [PreserveSig]
    int Compare(
        [In] IShellItem psi,
        [In] uint hint,
        out int piOrder);
}
