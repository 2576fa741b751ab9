using System;
using System.Collections.Generic;

namespace Portals.Model
{
    /// <summary>
    /// One portal window: its tabs, its place on the screen, its state and its own settings
    /// (which win over the shared ones only where IsOverridden).
    /// </summary>
    public class Portal
    {
        public Setting<string> PortalPath { get; set; } = new Setting<string>("portal-path", "");

        /// <summary>
        /// A portal read from XML without a Tabs element keeps this single tab with an empty Path,
        /// which is how SerializerService.RetrievePortals tells an old-format portals file. A Tabs
        /// element replaces the whole setting.
        /// </summary>
        public Setting<List<PortalTab>> Tabs { get; set; } = new Setting<List<PortalTab>>("tabs", new List<PortalTab>() { new PortalTab() });

        public Setting<bool> IsLocked { get; set; } = new Setting<bool>("is-locked", false);

        public Setting<bool> IsHidden { get; set; } = new Setting<bool>("is-hidden", false);

        public Setting<bool> IsMinimized { get; set; } = new Setting<bool>("is-minimized", false);

        public Setting<double> Width { get; set; } = new Setting<double>("width", 375);

        public Setting<double> Height { get; set; } = new Setting<double>("height", 225);

        /// <summary>
        /// Random.Next excludes its upper bound: a new portal starts 25 to 249 pixels from the
        /// top left corner unless a position is given.
        /// </summary>
        public Setting<double> PositionTop { get; set; } = new Setting<double>("position-top", Random.Shared.Next(25, 250));

        public Setting<double> PositionLeft { get; set; } = new Setting<double>("position-left", Random.Shared.Next(25, 250));

        public Settings Settings { get; set; } = new Settings();

        public Portal() { }

        public Portal(List<PortalTab> tabs)
        {
            Tabs.Value = tabs;
            PortalPath.Value = tabs[0].Path.Value;
        }

        public Portal(List<PortalTab> tabs, double left, double top, double width, double height) : this(tabs)
        {
            PositionLeft.Value = left;
            PositionTop.Value = top;
            Width.Value = width;
            Height.Value = height;
        }
    }
}
