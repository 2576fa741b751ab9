/*
 * Code-behind for a settings user control whose constructor only loads its markup content.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages.SettingsSubPages
{

    public partial class AppSettingsPage : UserControl
    {
        public AppSettingsPage()
        {
            InitializeComponent();
        }
    }
}
