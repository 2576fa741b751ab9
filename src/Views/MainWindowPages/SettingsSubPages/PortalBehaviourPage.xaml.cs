/*
 * Code-behind for a settings user control; all its content and behaviour come from markup.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages.SettingsSubPages
{

    public partial class PortalBehaviourPage : UserControl
    {
        public PortalBehaviourPage()
        {
            InitializeComponent();
        }
    }
}
