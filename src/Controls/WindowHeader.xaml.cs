using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Portals.Controls
{
    /// <summary>
    /// A bar showing the title of the window it sits in; pressing the left mouse button on it drags
    /// that window.
    /// </summary>
    public partial class WindowHeader : UserControl
    {
        public WindowHeader()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove returns when the button is released.
            Window.GetWindow(this)?.DragMove();
        }
    }
}
