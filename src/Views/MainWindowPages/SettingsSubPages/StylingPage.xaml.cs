/*
 * Code-behind for a settings user control that only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages.SettingsSubPages
{

    public partial class StylingPage : UserControl
    {
        public StylingPage()
        {
            InitializeComponent();
        }
    }
}
