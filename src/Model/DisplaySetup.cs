using System;
using System.Collections.Generic;
using System.Text;

namespace Portals.Model
{
    /// <summary>
    /// A named arrangement of monitors, optionally tied to a layout (by the layout's Id) that is
    /// applied when this arrangement comes back.
    /// </summary>
    public class DisplaySetup
    {
        public string Name { get; set; }

        public List<Display> Displays { get; set; } = new List<Display>();

        public string AssociatedLayoutGuid { get; set; }

        public bool AutoApplyLayout { get; set; } = false;

        public DisplaySetup() { }

        public DisplaySetup(string name, List<Display> displays)
        {
            Name = name;
            Displays = displays;
        }

        /// <summary>
        /// Equal when both hold the same displays in the same order (device name, bounds and
        /// primary flag), whatever their names, layouts or auto-apply flags.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not DisplaySetup other)
                return false;
            if (Displays.Count != other.Displays.Count)
                return false;
            for (int i = 0; i < Displays.Count; i++)
            {
                var display = Displays[i];
                var otherDisplay = other.Displays[i];
                if (display.DeviceName != otherDisplay.DeviceName || display.X != otherDisplay.X || display.Y != otherDisplay.Y
                    || display.Width != otherDisplay.Width || display.Height != otherDisplay.Height || display.Primary != otherDisplay.Primary)
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            foreach (var d in Displays)
            {
                hash.Add(d.DeviceName);
                hash.Add(d.X);
                hash.Add(d.Y);
                hash.Add(d.Width);
                hash.Add(d.Height);
                hash.Add(d.Primary);
            }
            return hash.ToHashCode();
        }

        /// <summary>
        /// The name, then one line per display.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(Name);
            foreach (var d in Displays)
            {
                sb.Append('\n').Append(d);
            }
            return sb.ToString();
        }
    }
}
