using Portals.ViewModels;
using System;
using System.ComponentModel;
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

        /// <summary>
        /// Set once CloseCommand has been asked to close the window, so the Closing that its own
        /// Close call raises lets the window close.
        /// </summary>
        private bool closeCommandRan;

        public LayoutsWindow(LayoutsWindowViewModel vm)
        {
            InitializeComponent();
            viewModel = vm;
            DataContext = vm;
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
            closeCommandRan = true;
            viewModel.CloseCommand.Execute(this);
        }

        /// <summary>
        /// The window's own close box also goes through CloseCommand. Close may not be called while
        /// Closing runs, so this close is cancelled and the command runs right after it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (closeCommandRan)
            {
                return;
            }
            closeCommandRan = true;
            e.Cancel = true;
            Dispatcher.BeginInvoke(new Action(() => viewModel.CloseCommand.Execute(this)));
        }
    }
}
