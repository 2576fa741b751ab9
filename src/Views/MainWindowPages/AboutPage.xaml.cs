/*
 * Code-behind for a user control whose constructor only loads the content defined in its markup.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages
{

    public partial class AboutPage : UserControl
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
