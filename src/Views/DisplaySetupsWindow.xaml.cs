using Portals.ViewModels;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// Lists the saved display setups with their associated layouts, saves the current displays
    /// as a setup, and shows a setup's displays in the details dialog.
    /// </summary>
    public partial class DisplaySetupsWindow : Window
    {
        private readonly DisplaySetupsWindowViewModel viewModel;


        public DisplaySetupsWindow(DisplaySetupsWindowViewModel vm)
        {
            InitializeComponent();
            viewModel = vm;
            DataContext = vm;
            CloseThroughCommand.Attach(this, vm.CloseCommand);
        }

        /// <summary>
        /// The details dialog shows the selected setup, so the row's setup is selected first.
        /// </summary>
        private void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedDisplaySetup = (DisplaySetupViewModel)((FrameworkElement)sender).DataContext;
            viewModel.DialogOpenCommand.Execute();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
