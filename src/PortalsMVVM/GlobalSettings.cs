/*
 * Holds the application-wide preferences as settable properties, each with a fixed initial value.
 * A new instance is therefore a complete set of defaults for portal behaviour, title bar and
 * content fonts, hidden files, animations and licensing fields. It has no logic of its own.
 */
using System;
using PortalsMVVM.Domain;

namespace PortalsMVVM
{
    public class GlobalSettings
    {
        public bool LaunchOnStartup { get; set; } = false;
        /// <summary>
        /// Starts null rather than holding a DefaultPortalSettings object, so code reading
        /// per-portal defaults through it must check for null first.
        /// </summary>
        public PortalsMVVM.Model.DefaultPortalSettings DefaultPortalSettings { get; set; } = null;
        public string LicenseKey { get; set; } = "";
        public bool IsLicensed { get; set; } = false;
        /// <summary>
        /// Resolved to the current user's desktop folder when each instance is constructed, not
        /// fixed at compile time.
        /// </summary>
        public string NewPortalLocation { get; set; } = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        public bool AutoMinimizeWhenFocusIsLost { get; set; } = false;
        public bool WarnBeforeDeletion { get; set; } = false;
        public bool DoubleClickDesktopHideAllPortals { get; set; } = false;
        public bool ShiftDeleteToSkipRecycleBin { get; set; } = false;
        public bool ShowLockUnlockOnTitleBar { get; set; } = true;
        public bool ShowCustomizationMenuOnTitleBar { get; set; } = true;
        public bool PromptBeforeClosingPortal { get; set; } = true;
        public double TitleBarTextSize { get; set; } = 14;
        public double ContentAreaTextSize { get; set; } = 12;
        public string TitleBarFont { get; set; } = "Segoe UI";
        public string ContentAreaFont { get; set; } = "Segoe UI";
        /// <summary>
        /// Each instance gets its own face object with OpenType weight 400 and stretch 5 in Normal
        /// style. This is the same face fromFamilyTypeface returns for null input.
        /// </summary>
        public MyFontTypeFace TitleBarFontFace { get; set; } = new MyFontTypeFace(400, "Normal", 5);
        public MyFontTypeFace ContentAreaFontFace { get; set; } = new MyFontTypeFace(400, "Normal", 5);
        public bool TitleBarDropShadowEffect { get; set; } = false;
        public bool ContentAreaDropShadowEffect { get; set; } = false;
        public double TitleBarHeight { get; set; } = 25;
        public bool UseAlternateIconRetrievalMethod { get; set; } = true;
        public bool ShowHiddenFilesAndFolders { get; set; } = false;
        public bool ShowHiddenFilesTransparent { get; set; } = true;
        public bool ClickTitleBarToExpandMinimize { get; set; } = false;
        public bool ShowExpandMinimizeButtonOnTitleBar { get; set; } = true;
        public bool AllowDragMovePortalFromContentArea { get; set; } = false;
        public bool AutoUpdate { get; set; } = false;
        public long RemindAt { get; set; } = -1;
        public bool HideScrollBarOnPortals { get; set; } = false;
        public bool UseRelativePositioning { get; set; } = false;
        public bool AutoExpandMinimizeOnHover { get; set; } = false;
        public bool HidePortalNameOnTitleBar { get; set; } = false;
        public bool ShowMenuIconOnTitleBar { get; set; } = true;
        public bool EnableAnimations { get; set; } = false;
        public double ExpandMinimizeAnimationDuration { get; set; } = 0.25;
        public string ExpandMinimizeAnimationEase { get; set; } = string.Empty;
        public bool LockButtonLocksTitle { get; set; } = false;
        public bool ShowFullFileNameOnSelection { get; set; } = false;
    }
}
