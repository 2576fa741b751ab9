using System.Collections.Generic;

namespace Portals.Model
{
    /// <summary>
    /// One monitor: its device name, its bounds in screen pixels and whether it is the primary one.
    /// </summary>
    public class Display
    {
        public string DeviceName { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool Primary { get; set; }

        /// <summary>
        /// The monitors connected now, in the order Windows Forms lists them.
        /// </summary>
        public static List<Display> AllScreens()
        {
            var displays = new List<Display>();
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                displays.Add(new Display()
                {
                    DeviceName = screen.DeviceName,
                    X = screen.Bounds.X,
                    Y = screen.Bounds.Y,
                    Width = screen.Bounds.Width,
                    Height = screen.Bounds.Height,
                    Primary = screen.Primary
                });
            }
            return displays;
        }

        public override string ToString()
        {
            return $"{DeviceName}: {Width}x{Height} at ({X}, {Y}){(Primary ? " primary" : "")}";
        }
    }
}
