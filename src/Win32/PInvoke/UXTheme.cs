using System.Runtime.InteropServices;

namespace Portals.Win32.PInvoke;

public static class UXTheme {
    public enum PreferredAppMode {
        Default,
        AllowDark,
        ForceDark,
        ForceLight,
        Max
    }

    /// <summary>
    /// Undocumented and exported only by ordinal 135 (Windows 10 1903 and later); it sets the
    /// app's dark-mode preference for the system-drawn parts (menus, scroll bars) and returns the
    /// previous mode. Older systems throw EntryPointNotFoundException or treat it differently.
    /// </summary>
    [DllImport("uxtheme.dll", EntryPoint = "#135", SetLastError = true)]
    public static extern PreferredAppMode SetPreferredAppMode(PreferredAppMode preferredAppMode);
}
