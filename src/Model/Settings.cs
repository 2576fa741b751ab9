/*
 * Defines every portal look-and-behaviour setting as a typed Setting with its identifier and
 * default: colours, background images, fonts, header layout and buttons, file visibility, click
 * and animation behaviour, item and content margins, and list-view columns. SettingsProfile also
 * keeps Settings instances. Each property initializer runs on every construction, so a new
 * Settings starts with Setting and FontSettings objects that no other instance holds. The
 * enum-valued settings use WPF types: Stretch and TileMode for background images, and Dock for
 * header and tab-strip placement.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Portals.Model
{
    /// <summary>
    /// Portal settings: the shared ones (AppSettings.PortalSettings) and each portal's own
    /// (Portal.Settings, where a value counts only when IsOverridden). Every setting is created
    /// here with its remote-config identifier and its default, so a setting a saved file lacks
    /// keeps its default.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Each value is its own Setting with its own IsOverridden flag, so a portal can override
        /// this one without overriding any other.
        /// </summary>
        public Setting<bool> CenterTitle { get; set; } = new Setting<bool>("center-title", false);

        /// <summary>
        /// Pixels; one of Static.Resources.IconSizes (48 = Medium).
        /// </summary>
        public Setting<int> IconSize { get; set; } = new Setting<int>("icon-size", 48);

        /// <summary>
        /// Colours are strings a ColorConverter reads ("#RRGGBB" or "#AARRGGBB").
        /// </summary>
        public Setting<string> HeaderBackgroundColor { get; set; } = new Setting<string>("header-background-color", "#2c3e50");

        /// <summary>
        /// #FFFFFFFF is opaque white in #AARRGGBB form; the six-digit background above has no alpha
        /// digits, so a ColorConverter reads it as fully opaque.
        /// </summary>
        public Setting<string> HeaderForegroundColor { get; set; } = new Setting<string>("header-foreground-color", "#FFFFFFFF");

        /// <summary>
        /// The same #2c3e50 as the header background, so both areas start from one colour value
        /// until either is changed.
        /// </summary>
        public Setting<string> ContentBackgroundColor { get; set; } = new Setting<string>("content-background-color", "#2c3e50");

        /// <summary>
        /// Opaque white, like the header text.
        /// </summary>
        public Setting<string> ContentForegroundColor { get; set; } = new Setting<string>("content-foreground-color", "#FFFFFFFF");

        /// <summary>
        /// The two names point opposite ways: extensions default to hidden through false, while
        /// link URLs default to hidden through true.
        /// </summary>
        public Setting<bool> ShowFileExtensions { get; set; } = new Setting<bool>("show-file-extensions", false);

        public Setting<bool> HideLinkUrl { get; set; } = new Setting<bool>("hide-link-url", true);

        /// <summary>
        /// Corner radius and border thickness both default to 0.
        /// </summary>
        public Setting<double> CornerRadius { get; set; } = new Setting<double>("corner-radius", 0);

        public Setting<double> BorderThickness { get; set; } = new Setting<double>("border-thickness", 0);

        /// <summary>
        /// Opaque black, starting out paired with the zero BorderThickness above.
        /// </summary>
        public Setting<string> BorderColor { get; set; } = new Setting<string>("border-color", "#FF000000");

        /// <summary>
        /// Off by default, with an empty image path below; the four HeaderBackgroundImage settings
        /// that follow belong with it.
        /// </summary>
        public Setting<bool> UseImageAsHeaderBackground { get; set; } = new Setting<bool>("use-image-as-header-background", false);

        public Setting<string> HeaderBackgroundImagePath { get; set; } = new Setting<string>("header-background-image-path", "");

        /// <summary>
        /// UniformToFill keeps the image's aspect ratio and fills the whole area, cropping whatever
        /// overflows.
        /// </summary>
        public Setting<Stretch> HeaderBackgroundImageStretch { get; set; } = new Setting<Stretch>("header-background-image-stretch", Stretch.UniformToFill);

        /// <summary>
        /// With TileMode.None the image is drawn once rather than repeated.
        /// </summary>
        public Setting<TileMode> HeaderBackgroundImageTileMode { get; set; } = new Setting<TileMode>("header-background-image-tile-mode", TileMode.None);

        public Setting<double> HeaderBackgroundImageTileSizeX { get; set; } = new Setting<double>("header-background-image-tile-size-x", 100);

        public Setting<double> HeaderBackgroundImageTileSizeY { get; set; } = new Setting<double>("header-background-image-tile-size-y", 100);

        /// <summary>
        /// The content image settings mirror the header ones with the same defaults, each a
        /// separate Setting, so header and content can differ.
        /// </summary>
        public Setting<bool> UseImageAsContentBackground { get; set; } = new Setting<bool>("use-image-as-content-background", false);

        public Setting<string> ContentBackgroundImagePath { get; set; } = new Setting<string>("content-background-image-path", "");

        public Setting<Stretch> ContentBackgroundImageStretch { get; set; } = new Setting<Stretch>("content-background-image-stretch", Stretch.UniformToFill);

        public Setting<TileMode> ContentBackgroundImageTileMode { get; set; } = new Setting<TileMode>("content-background-image-tile-mode", TileMode.None);

        public Setting<double> ContentBackgroundImageTileSizeX { get; set; } = new Setting<double>("content-background-image-tile-size-x", 100);

        public Setting<double> ContentBackgroundImageTileSizeY { get; set; } = new Setting<double>("content-background-image-tile-size-y", 100);

        /// <summary>
        /// Header and content both default to the same font family name.
        /// </summary>
        public Setting<string> HeaderFont { get; set; } = new Setting<string>("header-font", "Segoe UI");

        /// <summary>
        /// Header text defaults to 14, two more than the content's 12.
        /// </summary>
        public Setting<double> HeaderFontSize { get; set; } = new Setting<double>("header-font-size", 14);

        /// <summary>
        /// OpenType weight 400, style "Normal", stretch 5: the normal typeface.
        /// </summary>
        public Setting<FontSettings> HeaderFontStyle { get; set; } = new Setting<FontSettings>("header-font-style", new FontSettings(400, "Normal", 5));

        public Setting<string> ContentFont { get; set; } = new Setting<string>("content-font", "Segoe UI");

        public Setting<double> ContentFontSize { get; set; } = new Setting<double>("content-font-size", 12);

        /// <summary>
        /// A second FontSettings built with the same 400, "Normal", 5 arguments rather than the
        /// header's instance, so changing one style object leaves the other as it was.
        /// </summary>
        public Setting<FontSettings> ContentFontStyle { get; set; } = new Setting<FontSettings>("content-font-style", new FontSettings(400, "Normal", 5));

        /// <summary>
        /// Drop shadows start off for both header and content text.
        /// </summary>
        public Setting<bool> HeaderTextDropShadowEffect { get; set; } = new Setting<bool>("header-text-drop-shadow-effect", false);

        public Setting<bool> ContentTextDropShadowEffect { get; set; } = new Setting<bool>("content-text-drop-shadow-effect", false);

        /// <summary>
        /// Defaults to 25, the same as ColumnHeaderHeight and TabStripHeight below.
        /// </summary>
        public Setting<double> HeaderHeight { get; set; } = new Setting<double>("header-height", 25);

        /// <summary>
        /// Dock.Top by default; the Dock enum also allows Left, Right and Bottom.
        /// </summary>
        public Setting<Dock> HeaderDock { get; set; } = new Setting<Dock>("header-dock", Dock.Top);

        public Setting<bool> HeaderHidden { get; set; } = new Setting<bool>("header-hidden", false);

        public Setting<bool> UseDisplayName { get; set; } = new Setting<bool>("use-display-name", false);

        public Setting<bool> HideScrollBarOnPortals { get; set; } = new Setting<bool>("hide-scroll-bar-on-portals", false);

        /// <summary>
        /// The header-button switches from here to ShowMenuIconOnHeader all default to true;
        /// HidePortalNameOnHeader is worded the other way and defaults to false.
        /// </summary>
        public Setting<bool> ShowLockUnlockOnHeader { get; set; } = new Setting<bool>("show-lock-unlock-on-header", true);

        public Setting<bool> ShowSearchButtonOnHeader { get; set; } = new Setting<bool>("show-search-button-on-header", true);

        public Setting<bool> ShowCustomizationMenuOnHeader { get; set; } = new Setting<bool>("show-customization-menu-on-header", true);

        public Setting<bool> ShowExpandMinimizeButtonOnHeader { get; set; } = new Setting<bool>("show-expand-minimize-button-on-header", true);

        public Setting<bool> ShowMenuIconOnHeader { get; set; } = new Setting<bool>("show-menu-icon-on-header", true);

        public Setting<bool> HidePortalNameOnHeader { get; set; } = new Setting<bool>("hide-portal-name-on-header", false);

        /// <summary>
        /// System files and hidden files both start hidden, while ShowHiddenFilesTransparent
        /// defaults to true even though hidden files start off.
        /// </summary>
        public Setting<bool> ShowSystemFiles { get; set; } = new Setting<bool>("show-system-files", false);

        public Setting<bool> ShowHiddenFilesAndFolders { get; set; } = new Setting<bool>("show-hidden-files-and-folders", false);

        public Setting<bool> ShowHiddenFilesTransparent { get; set; } = new Setting<bool>("show-hidden-files-transparent", true);

        public Setting<bool> ShowIconOverlays { get; set; } = new Setting<bool>("show-icon-overlays", true);

        /// <summary>
        /// Both full-name options start off, and they are separate Settings, so both may be true at
        /// once.
        /// </summary>
        public Setting<bool> ShowFullFileNameOnSelection { get; set; } = new Setting<bool>("show-full-file-name-on-selection", false);

        public Setting<bool> AlwaysShowFullFileNames { get; set; } = new Setting<bool>("always-show-full-file-names", false);

        public Setting<bool> SingleClickToOpen { get; set; } = new Setting<bool>("single-click-to-open", false);

        /// <summary>
        /// Among SingleClickToOpen through AutoExpandMinimizeOnHover, this is the only switch that
        /// defaults to true.
        /// </summary>
        public Setting<bool> DragDropEnabled { get; set; } = new Setting<bool>("drag-drop-enabled", true);

        public Setting<bool> ClickHeaderToExpandMinimize { get; set; } = new Setting<bool>("click-header-to-expand-minimize", false);

        public Setting<bool> AllowDragMovePortalFromContentArea { get; set; } = new Setting<bool>("allow-drag-move-portal-from-content-area", false);

        /// <summary>
        /// Auto-minimize on focus loss and auto expand or minimize on hover both start off and are
        /// independent, so both can be on at the same time.
        /// </summary>
        public Setting<bool> AutoMinimizeWhenFocusIsLost { get; set; } = new Setting<bool>("auto-minimize-when-focus-is-lost", false);

        public Setting<bool> AutoExpandMinimizeOnHover { get; set; } = new Setting<bool>("auto-expand-minimize-on-hover", false);

        /// <summary>
        /// Animations start off; the duration and ease below keep their values either way.
        /// </summary>
        public Setting<bool> EnableAnimations { get; set; } = new Setting<bool>("enable-animations", false);

        public Setting<double> ExpandMinimizeAnimationDuration { get; set; } = new Setting<double>("expand-minimize-animation-duration", 0.25);

        /// <summary>
        /// A key of Static.Resources.AnimationEases; empty for no easing.
        /// </summary>
        public Setting<string> ExpandMinimizeAnimationEase { get; set; } = new Setting<string>("expand-minimize-animation-ease", "");

        public Setting<bool> NavigateWithinPortal { get; set; } = new Setting<bool>("navigate-within-portal", false);

        /// <summary>
        /// Left margin of each item; ItemMarginTop/Right/Bottom are the other sides.
        /// </summary>
        public Setting<double> ItemMargin { get; set; } = new Setting<double>("item-margin", 5);

        /// <summary>
        /// Top, right and bottom default to 5, like ItemMargin, giving 5 on all four sides.
        /// </summary>
        public Setting<double> ItemMarginTop { get; set; } = new Setting<double>("item-margin-top", 5);

        public Setting<double> ItemMarginRight { get; set; } = new Setting<double>("item-margin-right", 5);

        public Setting<double> ItemMarginBottom { get; set; } = new Setting<double>("item-margin-bottom", 5);

        /// <summary>
        /// Defaults to 5, matching the item margins.
        /// </summary>
        public Setting<double> IconTextSpacing { get; set; } = new Setting<double>("icon-text-spacing", 5);

        public Setting<double> ItemTextHeight { get; set; } = new Setting<double>("item-text-height", 32);

        public Setting<double> ItemWidthMultiplier { get; set; } = new Setting<double>("item-width-multiplier", 1.5);

        /// <summary>
        /// Left margin of the content area; ContentAreaMarginTop/Right/Bottom are the other sides.
        /// </summary>
        public Setting<double> ContentAreaMargin { get; set; } = new Setting<double>("content-area-margin", 5);

        /// <summary>
        /// All four content-area margins default to 5, the same as the item margins.
        /// </summary>
        public Setting<double> ContentAreaMarginTop { get; set; } = new Setting<double>("content-area-margin-top", 5);

        public Setting<double> ContentAreaMarginRight { get; set; } = new Setting<double>("content-area-margin-right", 5);

        public Setting<double> ContentAreaMarginBottom { get; set; } = new Setting<double>("content-area-margin-bottom", 5);

        /// <summary>
        /// A value of Static.Resources.ViewTypes (0 = Icons).
        /// </summary>
        public Setting<int> ViewType { get; set; } = new Setting<int>("view-type", 0);

        /// <summary>
        /// Of the four column switches, only file size and last-modified date start on.
        /// </summary>
        public Setting<bool> FileSizeColumnShown { get; set; } = new Setting<bool>("file-size-column-shown", true);

        public Setting<bool> CreationDateColumnShown { get; set; } = new Setting<bool>("creation-date-column-shown", false);

        public Setting<bool> LastModifiedDateColumnShown { get; set; } = new Setting<bool>("last-modified-date-column-shown", true);

        public Setting<bool> AttributesColumnShown { get; set; } = new Setting<bool>("attributes-column-shown", false);

        /// <summary>
        /// A value of Static.Resources.TextAlignments (1 = Left).
        /// </summary>
        public Setting<int> ColumnHeaderTextAlignment { get; set; } = new Setting<int>("column-header-text-alignment", 1);

        public Setting<double> ColumnHeaderHeight { get; set; } = new Setting<double>("column-header-height", 25);

        /// <summary>
        /// Uses the same Dock type and Top default as HeaderDock.
        /// </summary>
        public Setting<Dock> TabStripPlacement { get; set; } = new Setting<Dock>("tab-strip-placement", Dock.Top);

        /// <summary>
        /// Each identifier here is the property name in lower case with hyphens between words, as
        /// with tab-strip-height.
        /// </summary>
        public Setting<double> TabStripHeight { get; set; } = new Setting<double>("tab-strip-height", 25);
    }
}
