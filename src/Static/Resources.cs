// Declared globally so can easily bind to UI

using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using Portals.Properties;

namespace Portals.Static
{
    /// <summary>
    /// Readonly data
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The URL to donate to secure the future of Portals
        /// </summary>
        public static string DonateURL = "https://app-site.example/donate";

        /// <summary>
        /// The URL to provide help/support for Portals
        /// </summary>
        public static string HelpURL = "https://help-site.example";

        /// <summary>
        /// The URL to for users to enter issues (bugs) for Portals
        /// </summary>
        public static string IssuesURL = "https://app-site.example/issues";

        /// <summary>
        /// The URL to for users to provide feedback for Portals
        /// </summary>
        public static string FeedbackURL = "https://app-site.example/feedback";
        
        /// <summary>
        /// The URL to for users to view the privacy statement of Portals
        /// </summary>
        public static string LegalURL = "https://author-site.example/privacy";

        /// <summary>
        /// The URL to for users to view the license type for Portals
        /// </summary>
        public static string GetLicenseURL = "https://app-site.example";

        /// <summary>
        /// The website URL to for Portals
        /// </summary>
        public static string WebsiteURL = "https://app-site.example";

        /// <summary>
        /// URIs for XML files containing information about release channels
        /// </summary>
        public static readonly Dictionary<string, string> ReleaseChannels = new Dictionary<string, string>()
        {
            {
                "prod", "https://raw.githubusercontent.com/example-user/example-repo/main/current-version.xml"
            },
            {
                "beta", "https://raw.githubusercontent.com/example-user/example-repo/main/beta/current-version-beta.xml"
            }
        };

        /// <summary>
        /// Contains the name of the theme, along with a resourceDictionary file name
        /// </summary>
        public static Dictionary<string, string> Themes = new Dictionary<string, string>()
        {
            {
                "Light", @"Themes/Light.xaml"
            },
            {
                "Dark", @"Themes/Dark.xaml"
            },
            {
                "Classic", @"Themes/Classic.xaml"
            }
        };
        
        /// <summary>
        /// Contains the custom location(s) added to Portals
        /// </summary>
        public static Dictionary<string,string> URLProtocols = new Dictionary<string, string>();

        /// <summary>
        /// Font Families
        /// </summary>
        private static List<FontFamily> _fontFamilies = new List<FontFamily>();
        /// <summary>
        /// The setter replaces the whole list, and code holding the earlier reference keeps the old
        /// list.
        /// </summary>
        public static List<FontFamily> FontFamilies { get => _fontFamilies; set => _fontFamilies = value; }

        /// <summary>
        /// Flag for if the system theme is dark
        /// </summary>
        public static bool IsSystemDarkTheme = false;
                
        /// <summary>
        /// Contains the language cultures that are supported by Portals with native names
        /// </summary>
        public static readonly Dictionary<string, string> ValidLocales = new Dictionary<string, string>()
        {
            { Properties.Resources.Default, "_default" },
            { Properties.Resources.ChineseSimplified + " (" + Properties.Resources.Unverified + ")", "zh-CN" },
            { "Chinese Traditional (" + Properties.Resources.Unverified + ")", "zh-TW" },
            { "Czech (" + Properties.Resources.Unverified + ")", "cs-CZ" },
            { "Danish (" + Properties.Resources.Unverified + ")", "da-DK" },
            { "Dutch (" + Properties.Resources.Unverified + ")", "nl-NL" },
            { "English", "en" },
            { "English (United Kingdom)", "en-GB" },
            { Properties.Resources.French + " (" + Properties.Resources.Unverified + ")", "fr-FR" },
            { Properties.Resources.German + " (" + Properties.Resources.Unverified + ")", "de-DE" },
            { "Hebrew (" + Properties.Resources.Unverified + ")", "he-IL" },
            { "Italian (" + Properties.Resources.Unverified + ")", "it-IT" },
            { "Korean (" + Properties.Resources.Unverified + ")", "ko-KR" },
            { "Polish (" + Properties.Resources.Unverified + ")", "pl-PL" },
            { "Portuguese (" + Properties.Resources.Unverified + ")", "pt-PT" },
            { "Serbian Cyrillic (" + Properties.Resources.Unverified + ")", "sr-SP" },
            { "Swedish (" + Properties.Resources.Unverified + ")", "sv-SE" },
            { Properties.Resources.SpanishSpain + " (" + Properties.Resources.Unverified + ")", "es-ES" },
            { "Russian (" + Properties.Resources.Unverified + ")", "ru-RU" },
            { "Turkish (" + Properties.Resources.Unverified + ")", "tr-TR" },
            { "Ukrainian (" + Properties.Resources.Unverified + ")", "uk-UA" }
        };

        /// <summary>
        /// Contains the integrations supported by Portals to use an external app to quicklook/seer a file
        /// </summary>
        public static readonly List<string> FilePreviewIntegrations = new List<string>(){"None", "Quicklook", "Seer"};

        /// <summary>
        /// Room for expansion
        /// </summary>
        public static readonly Dictionary<string, int> IconSizes = new Dictionary<string, int>()
        {
            { "Very Small", 16 }, // maps to size in px
            { "Small", 32 },
            { "Medium", 48 },
            { "Large", 96 },
            { "Extra Large", 256 },
        };

        /// <summary>
        /// Contains the possible positions of the Navigation panel in the Portal
        /// </summary>
        public static readonly Dictionary<string, Dock> HeaderPositions = new Dictionary<string, Dock>()
        {
            { "Top", Dock.Top },
            { "Left", Dock.Left },
            { "Bottom", Dock.Bottom },
            { "Right", Dock.Right }
        };

        /// <summary>
        /// Contains the possible positions of the TabStrip in the Portal
        /// </summary>
        public static readonly Dictionary<string, Dock> TabStripPositions = new Dictionary<string, Dock>()
        {
            { "Top", Dock.Top },
            { "Bottom", Dock.Bottom }
        };

        /// <summary>
        /// Contains the supported font sizes (pt) in Portals
        /// </summary>
        public static readonly List<double> FontSizes = new List<double>()
        {
            8,9,10,11,12,14,16,18,21,24,30,36
        };

        /// <summary>
        /// Contains the standard easing (gradual transition) used in animations
        /// </summary>
        public static readonly Dictionary<string, IEasingFunction> AnimationEases = new Dictionary<string, IEasingFunction>()
        {
            { "Bounce", new BounceEase() },
            { "Circle", new CircleEase() },
            { "Cubic", new CubicEase() },
            { "Exponential", new ExponentialEase() },
            { "Power", new PowerEase() },
            { "Quadratic", new QuadraticEase() },
            { "Quartic", new QuarticEase() },
            { "Quintic", new QuinticEase() },
            { "Sine", new SineEase() }
        };

        /// <summary>
        /// Contains the ticks for each time offset available for use with Remind Me Later
        /// </summary>
        public static readonly Dictionary<string, long> RemindMeLaterTimes = new Dictionary<string, long>()
        {
            { "30mins", TimeSpan.FromMinutes(30).Ticks },
            { "1hr", TimeSpan.FromHours(1).Ticks },
            { "6hrs", TimeSpan.FromHours(6).Ticks },
            { "12hrs", TimeSpan.FromHours(12).Ticks },
            { "1day", TimeSpan.FromDays(1).Ticks },
            { "10days", TimeSpan.FromDays(10).Ticks }
        };
        
        /// <summary>
        /// Contains the supported background image styles of Portals
        /// </summary>
        public static readonly Dictionary<string, Stretch> ImageStretch = new Dictionary<string, Stretch>()
        {
            { "None", Stretch.None },
            { "Fill", Stretch.Fill },
            { "Uniform", Stretch.Uniform },
            { "UniformToFill", Stretch.UniformToFill },
        };

        /// <summary>
        /// Contains the supported Image Tile Modes of Portals
        /// </summary>
        public static readonly Dictionary<string, TileMode> TileModes = new Dictionary<string, TileMode>()
        {
            { "None", TileMode.None },
            { "Tile", TileMode.Tile },
            { "FlipX", TileMode.FlipX },
            { "FlipY", TileMode.FlipY },
            { "FlipXY", TileMode.FlipXY }
        };

        /// <summary>
        /// Contains the supported log levels
        /// </summary>
        public static readonly Dictionary<string, LogLevel> LogLevels = new Dictionary<string, LogLevel>()
        {
            { "VERBOSE", LogLevel.VERBOSE },
            { "DEBUG", LogLevel.DEBUG },
            { "INFO", LogLevel.INFO },
            { "WARNING", LogLevel.WARNING },
            { "ERROR", LogLevel.ERROR },
            { "NONE", LogLevel.NONE }
        };

        /// <summary>
        /// Contains the view types Portals currently supports
        /// </summary>
        public static readonly Dictionary<string, int> ViewTypes = new Dictionary<string, int>()
        {
            { "Icons", 0 },
            { "List", 1 },
            { "Details", 2 }
        };

        /// <summary>
        /// Contains the horizontal alignments for text
        /// </summary>
        public static readonly Dictionary<string, int> TextAlignments = new Dictionary<string, int>()
        {
            { "Center", 0 },
            { "Left", 1 },
            { "Right", 2 }
        };
    }
}
