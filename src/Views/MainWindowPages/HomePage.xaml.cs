/*
 * Code-behind for a user control; the constructor only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages
{
    public partial class HomePage : UserControl
    {
        public HomePage()
        {
            InitializeComponent();
        }
    }
}
