/*
 * Declares the comctl32 IImageList COM interface so managed code can call an image list's methods
 * directly. An image list pointer comes back from Shell32.SHGetImageList in this same program.
 * Each method returns the raw HRESULT, and results come back through ref parameters. Methods that
 * take riid and ppv hand back further interface pointers as plain nint values.
 */
using System;
using System.Runtime.InteropServices;

namespace Portals.Win32.Interop;

/// <summary>
/// With ComImport and InterfaceIsIUnknown, declaration order sets the vtable slot of each method.
/// Reordering, inserting or removing a member would make calls land on the wrong native function.
/// </summary>
[ComImport]
[Guid("46EB5926-582E-4017-9FDF-E8998DAA0950")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IImageList {
    /// <summary>
    /// PreserveSig keeps failures as returned HRESULT codes instead of exceptions, so every caller
    /// must check for a negative result.
    /// </summary>
    [PreserveSig]
    int Add([In] nint hbmImage, [In] nint hbmMask, ref int pi);

    [PreserveSig]
    int ReplaceIcon([In] int i, [In] nint hicon, ref int pi);

    [PreserveSig]
    int SetOverlayImage([In] int iImage, [In] int iOverlay);

    [PreserveSig]
    int Replace([In] int i, [In] nint hbmImage, [In] nint hbmMask);

    [PreserveSig]
    int AddMasked([In] nint hbmImage, [In] int crMask, ref int pi);

    [PreserveSig]
    int Draw(ref Structs.IMAGELISTDRAWPARAMS pimldp);

    [PreserveSig]
    int Remove([In] int i);

    /// <summary>
    /// On success picon holds a new icon handle created from image i.
    /// </summary>
    [PreserveSig]
    int GetIcon([In] int i, [In] int flags, ref nint picon);

    [PreserveSig]
    int GetImageInfo([In] int i, ref Structs.IMAGEINFO pImageInfo);

    [PreserveSig]
    int Copy([In] int iDst, [In] IImageList punkSrc, [In] int iSrc, [In] int uFlags);

    /// <summary>
    /// ppv receives a raw interface pointer for the riid asked for, not a wrapped object.
    /// </summary>
    [PreserveSig]
    int Merge([In] int i1, [In] IImageList punk2, [In] int i2, [In] int dx, [In] int dy, ref Guid riid, ref nint ppv);

    [PreserveSig]
    int Clone([In] ref Guid riid, ref nint ppv);

    [PreserveSig]
    int GetImageRect([In] int i, ref Structs.RECT prc);

    [PreserveSig]
    int GetIconSize(ref int cx, ref int cy);

    [PreserveSig]
    int SetIconSize([In] int cx, [In] int cy);

    [PreserveSig]
    int GetImageCount(ref int pi);

    [PreserveSig]
    int SetImageCount([In] int uNewCount);

    [PreserveSig]
    int SetBkColor([In] int clrBk, ref int pclr);

    [PreserveSig]
    int GetBkColor(ref int pclr);

    [PreserveSig]
    int BeginDrag([In] int iTrack, [In] int dxHotspot, [In] int dyHotspot);

    [PreserveSig]
    int EndDrag();

    [PreserveSig]
    int DragEnter([In] nint hwndLock, [In] int x, [In] int y);

    [PreserveSig]
    int DragLeave([In] nint hwndLock);

    [PreserveSig]
    int DragMove([In] int x, [In] int y);

    [PreserveSig]
    int SetDragCursorImage([In] IImageList punk, [In] int iDrag, [In] int dxHotspot, [In] int dyHotspot);

    [PreserveSig]
    int DragShowNolock([In] int fShow);

    /// <summary>
    /// ppt and pptHotspot are filled in only while a drag image exists.
    /// </summary>
    [PreserveSig]
    int GetDragImage(ref Structs.POINT ppt, ref Structs.POINT pptHotspot, ref Guid riid, ref nint ppv);

    [PreserveSig]
    int GetItemFlags([In] int i, ref int dwFlags);

    [PreserveSig]
    int GetOverlayImage([In] int iOverlay, ref int piIndex);
}
