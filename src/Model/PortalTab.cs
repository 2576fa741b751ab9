using Portals.Model.Enum;
using System.Collections.Generic;

namespace Portals.Model
{
    /// <summary>
    /// One folder shown in a portal. The parameterless constructor (used when reading XML) gives
    /// an empty Path.
    /// </summary>
    public class PortalTab
    {
        public Setting<string> Path { get; set; } = new Setting<string>("path", "");

        public Setting<PortalSortType> SortType { get; set; } = new Setting<PortalSortType>("sort-type", PortalSortType.Name);

        public Setting<bool> CustomSortOrderEnabled { get; set; } = new Setting<bool>("custom-sort-order-enabled", false);

        public Setting<List<PortalItem>> CustomSortOrder { get; set; } = new Setting<List<PortalItem>>("custom-sort-order", new List<PortalItem>());

        public PortalTab() { }

        public PortalTab(string path)
        {
            Path.Value = path;
        }
    }
}
