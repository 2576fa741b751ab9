/*
 * Code-behind for a user control; its constructor just builds the markup-defined content.
 */
using System.Windows.Controls;

namespace Portals.Views.MainWindowPages
{

    public partial class FeedbackPage : UserControl
    {
        public FeedbackPage()
        {
            InitializeComponent();
        }
    }
}
