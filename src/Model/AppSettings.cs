using System;
using System.Collections.Generic;
using Keys = System.Windows.Forms.Keys;

namespace Portals.Model
{
    /// <summary>
    /// Application settings (globalsettings.ptl). Every setting is created here with its
    /// remote-config identifier and its default, so a setting a saved file lacks keeps its
    /// default.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// The portal settings every portal uses unless it overrides them.
        /// </summary>
        public Settings PortalSettings { get; set; } = new Settings();

        public Setting<bool> LaunchOnStartup { get; set; } = new Setting<bool>("launch-on-startup", false);

        public Setting<bool> AutoUpdate { get; set; } = new Setting<bool>("auto-update", false);

        /// <summary>
        /// Ticks (local time) before which no update check runs at start; -1 for none.
        /// </summary>
        public Setting<long> RemindAt { get; set; } = new Setting<long>("remind-at", -1);

        public Setting<bool> PromptBeforeClosingPortal { get; set; } = new Setting<bool>("prompt-before-closing-portal", true);

        public Setting<bool> ShiftDeleteToSkipRecycleBin { get; set; } = new Setting<bool>("shift-delete-to-skip-recycle-bin", false);

        /// <summary>
        /// Where the folder picker opens and new folders are made; the user's desktop by default.
        /// </summary>
        public Setting<string> DefaultFolderPickerFolder { get; set; } = new Setting<string>("default-folder-picker-folder", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

        public Setting<bool> ShowHideAllHotkeyEnabled { get; set; } = new Setting<bool>("show-hide-all-hotkey-enabled", true);

        /// <summary>
        /// Virtual-key codes as the shortcut chooser makes them: Ctrl (162), Shift (160), then the
        /// key (72 = H). Never empty by default, since an empty shortcut matches every key.
        /// </summary>
        public Setting<List<int>> ShowHideAllKeyboardShortcut { get; set; } = new Setting<List<int>>("show-hide-all-keyboard-shortcut", new List<int>() { (int)Keys.LControlKey, (int)Keys.LShiftKey, (int)Keys.H });

        public Setting<bool> PeekEnabled { get; set; } = new Setting<bool>("peek-enabled", false);

        /// <summary>
        /// Ctrl+Shift+P (80 = P).
        /// </summary>
        public Setting<List<int>> PeekKeyboardShortcut { get; set; } = new Setting<List<int>>("peek-keyboard-shortcut", new List<int>() { (int)Keys.LControlKey, (int)Keys.LShiftKey, (int)Keys.P });

        public Setting<bool> DoubleClickDesktopToShowHideAllPortals { get; set; } = new Setting<bool>("double-click-desktop-to-show-hide-all-portals", false);

        public Setting<bool> PromptToChangeLayoutOnDisplayChange { get; set; } = new Setting<bool>("prompt-to-change-layout-on-display-change", true);

        public Setting<bool> AutoDetectDisplyChanges { get; set; } = new Setting<bool>("auto-detect-disply-changes", true);

        /// <summary>
        /// A key of Static.Resources.ReleaseChannels.
        /// </summary>
        public Setting<string> ReleaseChannel { get; set; } = new Setting<string>("release-channel", "prod");

        public Setting<bool> SnapToOtherPortals { get; set; } = new Setting<bool>("snap-to-other-portals", true);

        /// <summary>
        /// Index into Static.Resources.FilePreviewIntegrations (0 = None).
        /// </summary>
        public Setting<int> SelectedFilePreviewIntegration { get; set; } = new Setting<int>("selected-file-preview-integration", 0);

        public Setting<bool> BringPortalToTopOnMouseOver { get; set; } = new Setting<bool>("bring-portal-to-top-on-mouse-over", false);

        public Setting<bool> CacheIconsPerFileExtension { get; set; } = new Setting<bool>("cache-icons-per-file-extension", false);

        /// <summary>
        /// A value of Static.Resources.Themes.
        /// </summary>
        public Setting<string> Theme { get; set; } = new Setting<string>("theme", "Themes/Light.xaml");

        public Setting<double> DefaultPortalWidth { get; set; } = new Setting<double>("default-portal-width", 375);

        public Setting<double> DefaultPortalHeight { get; set; } = new Setting<double>("default-portal-height", 225);
    }
}
