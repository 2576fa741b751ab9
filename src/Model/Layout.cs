using System;
using System.Collections.Generic;

namespace Portals.Model
{
    /// <summary>
    /// A named set of portals, with the displays that were connected when it was saved.
    /// </summary>
    public class Layout
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public string Name { get; set; }

        public List<Portal> Portals { get; set; }

        public DisplaySetup DisplaySetupCreateWith { get; set; }

        public Layout() { }

        public Layout(string name, List<Portal> portals, DisplaySetup displaySetupCreateWith)
        {
            Name = name;
            Portals = portals;
            DisplaySetupCreateWith = displaySetupCreateWith;
        }
    }
}
