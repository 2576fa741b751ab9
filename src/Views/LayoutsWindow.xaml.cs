using Portals.ViewModels;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// Lists the saved layouts to apply, update or delete, and saves the current portals as a new
    /// layout under a name typed in the naming dialog.
    /// </summary>
    public partial class LayoutsWindow : Window
    {
        private readonly LayoutsWindowViewModel viewModel;


        public LayoutsWindow(LayoutsWindowViewModel vm)
        {
            InitializeComponent();
            viewModel = vm;
            DataContext = vm;
            CloseThroughCommand.Attach(this, vm.CloseCommand);
        }

        /// <summary>
        /// The view model clears the name only when the layout was saved, so the dialog closes
        /// then and stays open after an error.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveLayoutCommand.Execute();
            if (viewModel.SaveFieldText.Length == 0)
            {
                viewModel.DialogCloseCommand.Execute();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
