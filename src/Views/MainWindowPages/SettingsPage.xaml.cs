/*
 * Code-behind for a user control holding no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages
{
    public partial class SettingsPage : UserControl
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
