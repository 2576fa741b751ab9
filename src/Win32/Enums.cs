using System;

namespace Portals.Win32.Enums;

/// <summary>
/// Shell item attributes (SFGAO_*), used both as a request mask and as the answer.
/// </summary>
[Flags]
public enum SFGAO : uint {
    CANCOPY = 0x00000001,
    CANMOVE = 0x00000002,
    CANLINK = 0x00000004,
    STORAGE = 0x00000008,
    CANRENAME = 0x00000010,
    CANDELETE = 0x00000020,
    HASPROPSHEET = 0x00000040,
    DROPTARGET = 0x00000100,
    CAPABILITYMASK = 0x00000177,
    SYSTEM = 0x00001000,
    ENCRYPTED = 0x00002000,
    ISSLOW = 0x00004000,
    GHOSTED = 0x00008000,
    LINK = 0x00010000,
    SHARE = 0x00020000,
    READONLY = 0x00040000,
    HIDDEN = 0x00080000,
    DISPLAYATTRMASK = 0x000FC000,
    NONENUMERATED = 0x00100000,
    NEWCONTENT = 0x00200000,
    STREAM = 0x00400000,
    STORAGEANCESTOR = 0x00800000,
    VALIDATE = 0x01000000,
    REMOVABLE = 0x02000000,
    COMPRESSED = 0x04000000,
    BROWSABLE = 0x08000000,
    FILESYSANCESTOR = 0x10000000,
    FOLDER = 0x20000000,
    FILESYSTEM = 0x40000000,
    HASSUBFOLDER = 0x80000000,
    CONTENTSMASK = 0x80000000,
    STORAGECAPMASK = 0x70C50008,
    PKEYSFGAOMASK = 0x81044000,
}

/// <summary>
/// What IShellFolder.EnumObjects lists (SHCONTF_*).
/// </summary>
[Flags]
public enum SHCONTF : uint {
    CHECKING_FOR_CHILDREN = 0x00010,
    FOLDERS = 0x00020,
    NONFOLDERS = 0x00040,
    INCLUDEHIDDEN = 0x00080,
    INIT_ON_FIRST_NEXT = 0x00100,
    NETPRINTERSRCH = 0x00200,
    SHAREABLE = 0x00400,
    STORAGE = 0x00800,
    NAVIGATION_ENUM = 0x01000,
    FASTITEMS = 0x02000,
    FLATLIST = 0x04000,
    ENABLE_ASYNC = 0x08000,
    INCLUDESUPERHIDDEN = 0x10000,
}

/// <summary>
/// Form of the name IShellFolder.GetDisplayNameOf / SetNameOf use (SHGDN_*). NORMAL and
/// INFOLDER may be combined with FOREDITING, FORADDRESSBAR or FORPARSING.
/// </summary>
[Flags]
public enum SHGNO : uint {
    NORMAL = 0x0000,
    INFOLDER = 0x0001,
    FOREDITING = 0x1000,
    FORADDRESSBAR = 0x4000,
    FORPARSING = 0x8000,
}

/// <summary>
/// Flags of SHGetStockIconInfo (SHGSI_*). LARGEICON is 0, so it is the default size.
/// </summary>
[Flags]
public enum SHGSI : uint {
    ICONLOCATION = 0,
    ICON = 0x000000100,
    SYSICONINDEX = 0x000004000,
    LINKOVERLAY = 0x000008000,
    SELECTED = 0x000010000,
    LARGEICON = 0x000000000,
    SMALLICON = 0x000000001,
    SHELLICONSIZE = 0x000000004,
}

/// <summary>
/// Name forms IShellItem.GetDisplayName returns (SIGDN_*).
/// </summary>
public enum SIGDN : uint {
    NORMALDISPLAY = 0x00000000,
    PARENTRELATIVEPARSING = 0x80018001,
    DESKTOPABSOLUTEPARSING = 0x80028000,
    PARENTRELATIVEEDITING = 0x80031001,
    DESKTOPABSOLUTEEDITING = 0x8004c000,
    FILESYSPATH = 0x80058000,
    URL = 0x80068000,
    PARENTRELATIVEFORADDRESSBAR = 0x8007c001,
    PARENTRELATIVE = 0x80080001,
    PARENTRELATIVEFORUI = 0x80094001,
}

/// <summary>
/// idHook values of SetWindowsHookEx. The two low-level hooks (WH_KEYBOARD_LL, WH_MOUSE_LL) are
/// global and run on the installing thread, which must pump messages.
/// </summary>
public enum HookType : int {
    WH_MSGFILTER = -1,
    WH_JOURNALRECORD = 0,
    WH_JOURNALPLAYBACK = 1,
    WH_KEYBOARD = 2,
    WH_GETMESSAGE = 3,
    WH_CALLWNDPROC = 4,
    WH_CBT = 5,
    WH_SYSMSGFILTER = 6,
    WH_MOUSE = 7,
    WH_HARDWARE = 8,
    WH_DEBUG = 9,
    WH_SHELL = 10,
    WH_FOREGROUNDIDLE = 11,
    WH_CALLWNDPROCRET = 12,
    WH_KEYBOARD_LL = 13,
    WH_MOUSE_LL = 14,
}
