/*
 * Code-behind for a window whose layout comes from markup; one routed-event handler closes it.
 */
using System.Windows;


namespace Portals.Views
{
    public partial class SelectColumnsWindow : Window
    {
        public SelectColumnsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Routed-event handler that closes only this window, whichever element raises it.
        /// </summary>
        private void SelectColumns_Window_Header_Close(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
