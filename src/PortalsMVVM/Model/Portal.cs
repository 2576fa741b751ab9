/*
 * Defines per-portal data. A Portal records its folder, window position and size, lock, minimize
 * and visibility state, title-bar placement and item sorting. DefaultPortalSettings groups
 * appearance values such as colours kept as strings, transparencies, icon size and border, and a
 * Portal can carry its own set in CustomSettings. PortalItem names one entry of a custom sort
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace PortalsMVVM.Model
{
    public class DefaultPortalSettings
    {
        public int IconSize { get; set; } = 0;
        public string TitleBarColor { get; set; } = "#2c3e50";
        /// <summary>
        /// Colors.White.ToString() gives the #AARRGGBB string "#FFFFFFFF", while the hex literals
        /// nearby omit alpha, so colour strings appear in both forms.
        /// </summary>
        public string TitleBarForegroundColor { get; set; } = Colors.White.ToString();
        public double TitleBarTransparency { get; set; } = 1.0;
        public string ContentAreaColor { get; set; } = "#2c3e50";
        public string ContentAreaForegroundColor { get; set; } = Colors.White.ToString();
        public double ContentAreaTransparency { get; set; } = 0.5;
        public bool ShowFileExtensions { get; set; } = false;
        public bool HideLinkUrl { get; set; } = true;
        public double CornerRadius { get; set; } = 0;
        public double BorderThickness { get; set; } = 0;
        public string BorderColor { get; set; } = Colors.Black.ToString();
        public bool CenterTitle { get; set; } = false;
    }


    public class Portal
    {
        /// <summary>
        /// Defaults to the user's Personal (Documents) folder, resolved per instance.
        /// </summary>
        public string PortalPath { get; set; } = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        public DefaultPortalSettings CustomSettings { get; set; }
        /// <summary>
        /// Random.Next(25, 250) excludes its upper bound, so a new portal starts at a coordinate
        /// from 25 to 249.
        /// </summary>
        public double PositionTop { get; set; } = new Random().Next(25, 250);
        public double PositionLeft { get; set; } = new Random().Next(25, 250);
        public double Width { get; set; } = 375;
        public double Height { get; set; } = 225;
        public bool IsLocked { get; set; } = false;
        public bool SettingsOverridden { get; set; } = false;
        public bool TitleBarOnBottom { get; set; } = false;
        public bool TitleBarHidden { get; set; } = false;
        public int DisplayNumber { get; set; }
        public bool IsMinimized { get; set; } = false;
        public PortalSortType SortType { get; set; } = PortalSortType.Name;
        public System.ComponentModel.ListSortDirection SortOrder { get; set; } = System.ComponentModel.ListSortDirection.Ascending;
        public bool IsVisible { get; set; } = true;
        public bool CustomSortOrderEnabled { get; set; } = false;
        /// <summary>
        /// A fresh empty list per instance, so portals never share one custom order.
        /// </summary>
        public List<PortalItem> CustomSortOrder { get; set; } = new List<PortalItem>();
        public Dock TitlebarPosition { get; set; } = Dock.Top;
    }

    public class PortalItem
    {
        public PortalItem()
        {
        }

        public string FullPath { get; set; }
        public bool IsDirectory { get; set; }
    }
}
