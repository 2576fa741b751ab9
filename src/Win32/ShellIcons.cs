using Portals.Win32.Interop;
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Portals.Win32;

/// <summary>
/// Shell icons and display names of files and folders.
/// </summary>
public static class ShellIcons
{
    private const uint SHGFI_ICON = 0x000000100;
    private const uint SHGFI_DISPLAYNAME = 0x000000200;
    private const uint SHGFI_SYSICONINDEX = 0x000004000;
    private const uint SHGFI_OVERLAYINDEX = 0x000000040;

    private const int SHIL_LARGE = 0;      // 32px
    private const int SHIL_SMALL = 1;      // 16px
    private const int SHIL_EXTRALARGE = 2; // 48px
    private const int SHIL_JUMBO = 4;      // 256px

    private const int ILD_TRANSPARENT = 0x00000001;

    /// <summary>
    /// The shell icon of the file or folder from the smallest system image list at least
    /// <paramref name="size"/> pixels wide, with its overlay (shortcut arrow etc.) when
    /// <paramref name="showOverlays"/>. Frozen, so usable from any thread; null when it can't be had.
    /// </summary>
    public static ImageSource GetIcon(string path, int size, bool showOverlays)
    {
        var info = new SHFILEINFO();
        // The overlay index is only filled in when an icon handle is asked for too.
        uint flags = showOverlays ? SHGFI_SYSICONINDEX | SHGFI_OVERLAYINDEX | SHGFI_ICON : SHGFI_SYSICONINDEX;
        if (Shell32.SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf<SHFILEINFO>(), flags) == 0)
        {
            return null;
        }
        if (info.hIcon != 0)
        {
            User32.DestroyIcon(info.hIcon);
        }
        // The low 24 bits are the image index, the high 8 the one-based overlay index.
        int index = info.iIcon & 0x00FFFFFF;
        int overlay = (info.iIcon >> 24) & 0xFF;

        int imageList = size <= 16 ? SHIL_SMALL : size <= 32 ? SHIL_LARGE : size <= 48 ? SHIL_EXTRALARGE : SHIL_JUMBO;
        // The system image list lives as long as the process and its wrapper may be in use on other
        // threads, so it is left to the runtime rather than released here.
        Guid iidImageList = typeof(IImageList).GUID;
        IImageList list = null;
        if (Shell32.SHGetImageList(imageList, ref iidImageList, ref list) != 0 || list == null)
        {
            return null;
        }

        nint hIcon = 0;
        // INDEXTOOVERLAYMASK(overlay) is overlay << 8.
        int drawFlags = ILD_TRANSPARENT | (showOverlays ? overlay << 8 : 0);
        if (list.GetIcon(index, drawFlags, ref hIcon) != 0 || hIcon == 0)
        {
            return null;
        }
        try
        {
            BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            icon.Freeze();
            return icon;
        }
        finally
        {
            User32.DestroyIcon(hIcon);
        }
    }

    /// <summary>
    /// The shell display name of the folder (e.g. a localised known-folder name), or the folder's
    /// own name when the shell gives none.
    /// </summary>
    public static string GetDisplayName(string path)
    {
        var info = new SHFILEINFO();
        if (Shell32.SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf<SHFILEINFO>(), SHGFI_DISPLAYNAME) != 0
            && !string.IsNullOrEmpty(info.szDisplayName))
        {
            return info.szDisplayName;
        }
        return new DirectoryInfo(path).Name;
    }
}
