/*
 * Code-behind for a user control whose constructor just loads its markup content.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages
{

    public partial class LicensePage : UserControl
    {
        public LicensePage()
        {
            InitializeComponent();
        }
    }
}
